using UnityEngine;
using UnityEngine.UI;

// The popup part that WheelManager and WordManager share, as FindManager shapes it.
public class BonusGamePopup : MonoBehaviour
{
    public Text tickets;

    [HideInInspector()]
    public bool popupState;

    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<CanvasGroup>().alpha = 0;
    }

    public void Show()
    {
        SoundManager.ins.FadeOutMusic();
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        RefreshTickets();
        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();
        popupState = false;
        anim.Play("PopupClose");
    }

    public void RefreshTickets()
    {
        tickets.text = "<color=#5bac2f>®</color>" + MainManager.playerTicket;
    }
}

/*
 * Runs a pick-a-tile bonus game. The first pick of a round costs a ticket. Each pick spins the
 * chosen tile for a second and then reveals one of the four prizes drawn for the round. The first
 * prize revealed three times is awarded through PrizeBox, and then a new round is set up. The
 * rotating flag blocks new picks and Close while a tile spins. The gameReady flag keeps the ticket
 * from being charged again until Init starts the next round.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using CyreRa;

public class FindManager : MonoBehaviour
{
    public Text tickets;
    public Text label;
    /// <summary>
    /// Indexed by the prize's slot in sessionPrizes, so it needs at least as many entries as
    /// ChooseWinningPiece draws (four).
    /// </summary>
    public Color[] colors;
    public GameObject[] prizeObjs;
    public PrizeItem[] prizeItems;

    public Sprite bigWheel;
    public Sprite bigWheelSpin;

    [HideInInspector()]
    public bool popupState;

    Animator anim;

    List<PrizeItem> sessionPrizes;
    /// <summary>
    /// Copied from the items' percent values on the first draw only. Drawing sets percent on chosen
    /// items to zero, so this copy keeps the original weights for later rounds.
    /// </summary>
    int[] weights;

    bool rotating;
    bool gameReady;

    const int gamePrice = 1;

    static FindManager _ins;
    /// <summary>
    /// Found in the scene on first access and cached after that.
    /// </summary>
    public static FindManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<FindManager>();
            }
            return _ins;
        }
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        GetChild.Object(gameObject, "Popup").SetActive(false);
        GetComponent<CanvasGroup>().alpha = 0;
        Init();
    }

    /// <summary>
    /// Starts a round: draws new prizes, hides every tile's prize, stops and resets the spin art,
    /// and labels each tile with its index.
    /// </summary>
    void Init()
    {
        gameReady = false;
        sessionPrizes = ChooseWinningPiece(4);
        for (int i = 0; i < prizeObjs.Length; i++)
        {
            GetChild.Object(prizeObjs[i], "Prize").SetActive(false);
            GetChild.Object(prizeObjs[i], "spin").GetComponent<Animation>().Stop();
            GetChild.Object(prizeObjs[i], "spin").transform.localRotation = Quaternion.identity;
            GetChild.FindImage(prizeObjs[i], "spin").sprite = bigWheel;

            GetChild.FindLabel(prizeObjs[i], "id").text = i.ToString();

        }
    }

    public void Show()
    {
        SoundManager.ins.FadeOutMusic();
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
        label.text = LocalizationManager.GetTranslation("FindWinComment").Replace("%1", "<color=#2D6622>" + gamePrice.ToString() + " " + LocalizationManager.GetTranslation("Ticket") + "</color>");
        RefreshTickets();
        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        if (rotating)
        {
            return;
        }
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
        SoundManager.ins.FadeInMusic();
        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnPrize(GameObject obj)
    {
        if (!rotating)
        {
            // A tile that already shows a prize cannot be picked again in this round.
            if (GetChild.Object(obj, "Prize").activeSelf)
            {
                return;
            }
            SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
            // Charges only on the first pick of a round. If the player has too few tickets, no
            // spin starts and confirming the message opens the ticket store.
            if (!gameReady)
            {
                if (MainManager.playerTicket >= gamePrice)
                {
                    MainManager.playerTicket -= gamePrice;
                    MenuManager.ins.RefreshCoin();
                    gameReady = true;
                }
                else
                {
                    MessageBox.Show(LocalizationManager.GetTranslation("NotEnoughTickets"), MessageBoxTypes.YesNo, AlertTypes.Warning);
                    MessageBox.messageOk += () =>
                    {
                        StoreManager.ins.Show(ListTypes.Ticket);
                    };
                }
            }
            if (gameReady)
            {
                StartCoroutine(OpenPrize(obj));
            }
        }
    }
    public void BtnBonusWeel()
    {
        Close();
        // Runs after 0.2 s, so the other popup opens once this one has begun closing.
        Invoke("OpenBonusWheel", 0.2f);
    }
    public void BtnBonusWord()
    {
        Close();
        Invoke("OpenBonusWord", 0.2f);
    }
    private void OpenBonusWheel()
    {
        WheelManager.ins.Show();
    }
    private void OpenBonusWord()
    {
        WordManager.ins.Show();
    }

    IEnumerator OpenPrize(GameObject obj)
    {
        rotating = true;
        GetChild.FindImage(obj, "spin").sprite = bigWheelSpin;
        GetChild.Object(obj, "spin").GetComponent<Animation>().Play();
        yield return new WaitForSeconds(1f);
        SoundManager.ins.PlayFromPool(AudioType.BONUS);
        // Picks uniformly among the round's prizes; weights only decide which prizes are in the
        // round.
        int currentPrize = Random.Range(0, sessionPrizes.Count);
        GetChild.FindImage(obj, "Prize").color = colors[currentPrize];
        if (sessionPrizes[currentPrize].prizeType == PrizeTypes.Coin)
        {
            GetChild.FindLabel(obj, "Prize", "value").text = "+" + sessionPrizes[currentPrize].prize + "<color=#FED518>©</color>";
        }
        else if (sessionPrizes[currentPrize].prizeType == PrizeTypes.Ticket)
        {
            GetChild.FindLabel(obj, "Prize", "value").text = "+" + sessionPrizes[currentPrize].prize + "<color=#5bac2f>®</color>";
        }
        else if (sessionPrizes[currentPrize].prizeType == PrizeTypes.FreeCar)
        {
            GetChild.FindLabel(obj, "Prize", "value").text = LocalizationManager.GetTranslation("FreeCar");
        }
        GetChild.Object(obj, "spin").GetComponent<Animation>().Stop();
        GetChild.Object(obj, "Prize").SetActive(true);
        // percent doubles as the round's hit counter, reset to 0 when the prize is drawn. For
        // example, hits 1, 2 and then 3 on the same prize award it through PrizeBox and start a
        // new round.
        sessionPrizes[currentPrize].percent++;
        if (sessionPrizes[currentPrize].percent == 3)
        {
            yield return new WaitForSeconds(1f);
            PrizeBox.ins.Show(sessionPrizes[currentPrize]);
            Singleton<Analytics>.Instance.LogEvent("Bonus Oyunlar", "Bul Kazan", sessionPrizes[currentPrize].prizeType.ToString());
            Init();
        }
        // Cleared only after the award wait, so picks and Close stay blocked until then.
        rotating = false;
    }

    public void RefreshTickets()
    {
        tickets.text = "<color=#5bac2f>®</color>" + MainManager.playerTicket;
    }

    /// <summary>
    /// Builds a pool in which each item appears as many times as its weight, so weights 5 and 1
    /// make the first item five times as likely. It then draws count items, redrawing while a pick
    /// is an owned car or has an id already chosen. The redraw loops finish only if the pool holds
    /// at least count eligible distinct ids.
    /// </summary>
    public List<PrizeItem> ChooseWinningPiece(int count)
    {
        List<PrizeItem> tempPrizes = new List<PrizeItem>();
        if (weights == null)
        {
            weights = System.Array.ConvertAll(prizeItems, item => item.percent);
        }
        for (int i = 0; i < prizeItems.Length; i++)
        {
            for (int j = 0; j < weights[i]; j++)
            {
                tempPrizes.Add(prizeItems[i]);
            }
        }
        List<PrizeItem> prizes = new List<PrizeItem>();
        for (int i = 0; i < count; i++)
        {
            int choosePrize = Random.Range(0, tempPrizes.Count);
            while (IsOwnedCar(tempPrizes[choosePrize]))
            {
                choosePrize = Random.Range(0, tempPrizes.Count);
            }
            bool duplicate = true;
            while (duplicate)
            {
                duplicate = false;
                for (int j = 0; j < prizes.Count; j++)
                {
                    if (prizes[j].id == tempPrizes[choosePrize].id || IsOwnedCar(tempPrizes[choosePrize]))
                    {
                        choosePrize = Random.Range(0, tempPrizes.Count);
                        duplicate = true;
                        break;
                    }
                }
            }
            // Resets the hit counter on the shared PrizeItem for the new round, which is why
            // weights was copied before any draw.
            tempPrizes[choosePrize].percent = 0;
            prizes.Add(tempPrizes[choosePrize]);
        }
        return prizes;
    }

    bool IsOwnedCar(PrizeItem prize)
    {
        // A FreeCar prize counts as owned when the bool pref named after its car with the
        // "_Avaiable" suffix is true.
        return prize.prizeType == PrizeTypes.FreeCar && UserPrefs.GetBool(prize.car + "_Avaiable");
    }
}

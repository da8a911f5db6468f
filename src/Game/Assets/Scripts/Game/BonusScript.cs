/*
 * A pickup that destroys itself lifeTime seconds after it is enabled. It is also destroyed when a
 * collider tagged Car enters its trigger, which first reports its bonusType to GameManager.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour
{
    public BonusTypes bonusType;
    public float lifeTime;
    bool state;
    float timer;

    void OnEnable()
    {
        timer = Time.time;
        state = true;
    }
    void Update()
    {
        if (Time.time - timer > lifeTime)
        {
            state = false;
            Destroy(gameObject);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // state blocks a second award within the same frame, because Destroy only takes effect at
        // the end of that frame.
        if (other.tag == "Car" && state)
        {
            Destroy(gameObject);
            state = false;
            GameManager.ins.GetBonus(bonusType);
        }
    }
}

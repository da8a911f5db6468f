/*
 * Drives a bus between three waypoints taken from GameManager.ins.busPosList. GoStation teleports
 * the bus to the first waypoint, and it drives to the second. There it spawns 15 people half a
 * second apart, then drives to the third waypoint and waits. A GoStation call made during a trip
 * is remembered in comeNextTime and replayed when the bus reaches the third waypoint, so several
 * early calls collapse into one extra trip.
 */
using System.Collections;
using UnityEngine;

public class BusController : MonoBehaviour
{
    public GameObject[] poeples;
    public Transform gatePos;
    public AudioClip startSound;
    public AudioClip stopSound;
    bool driving;

    static BusController _ins;
    float speed = 30f;
    float peopleRate = 0.5f;
    int currentPos ;
    Transform busTransform;
    Transform[] positions;
    bool ready = true;
    bool firstRing = true;
    bool comeNextTime = false;

    /// <summary>
    /// Lazily finds the scene's BusController on first access and caches it.
    /// </summary>
    public static BusController ins
    {
        get
        {
            if (_ins == null)
                _ins = FindObjectOfType<BusController>();
            return _ins;
        }
    }

    void Start()
    {
        positions = GameManager.ins.busPosList;
        busTransform = transform;
        busTransform.position = positions[0].position;
        busTransform.rotation = positions[0].rotation;
    }

    void Update()
    {
        if (driving)
        {
            busTransform.position = Vector3.MoveTowards(busTransform.position, positions[currentPos].position, Time.deltaTime * speed);
            // The Slerp factor is deltaTime times speed, for example 0.02 × 30 = 0.6 per frame, so
            // the heading settles within a few frames.
            busTransform.rotation = Quaternion.Slerp(busTransform.rotation, positions[currentPos].rotation, Time.deltaTime * speed);
            // MoveTowards never overshoots, so the 0.1-unit arrival test is always reached once
            // the bus gets to the waypoint.
            if (Vector3.Distance(busTransform.position, positions[currentPos].position) < 0.1f)
            {
                if (currentPos == 1) // GIDILEN DURAKTA DURUR
                {
                    driving = false;
                    if (SoundManager.ins.sounds)
                        GetComponent<AudioSource>().PlayOneShot(stopSound);
                    CreatePeople();
                }
                else if (currentPos == 2) // DURAKTAN AYRILAN 
                {
                    driving = false;
                    ready = true;
                    if (comeNextTime)
                    {
                        comeNextTime = false;
                        GoStation();
                    }
                }
            }
        }
    }

    public void GoStation()
    {
        if (ready)
        {
            if (firstRing)
            {
                // Only the first trip runs at speed 60; every later trip runs at 30.
                speed = 60;
                firstRing = false;
            }
            else
            {
                speed = 30;
            }
            // Every trip restarts from the first waypoint by teleporting there.
            busTransform.position = positions[0].position;
            busTransform.rotation = positions[0].rotation;
            currentPos = 1;
            driving = true;
            ready = false;
        }
        else
        {
            comeNextTime = true;
        }
    }
    void CreatePeople()
    {
        StartCoroutine(CreatePeopleCoroutine(15));
    }
    IEnumerator CreatePeopleCoroutine(int count)
    {
        // With 15 spawns at peopleRate 0.5, the bus waits about 7.5 seconds before GoOn sends it
        // to the third waypoint.
        for (int i = 0; i < count; i++)
        {
            GameObject newPeopleObj = Instantiate(poeples[Random.Range(0, poeples.Length)]);
            newPeopleObj.transform.position = gatePos.position;
            newPeopleObj.transform.rotation = gatePos.rotation;
            newPeopleObj.SetActive(true);
            People newPeople = newPeopleObj.GetComponent<People>();
            // Each spawned person is registered with GameManager as soon as it appears at the
            // gate.
            GameManager.ins.AddPeople(newPeople);
            yield return new WaitForSeconds(peopleRate);
        }
        GoOn();
    }
    void GoOn()
    {
        if (SoundManager.ins.sounds)
            GetComponent<AudioSource>().PlayOneShot(startSound);
        currentPos = 2;
        driving = true;
    }
}

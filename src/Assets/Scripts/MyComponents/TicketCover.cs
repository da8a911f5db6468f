/*
 * Runs the ticket gate. Entering plays the entry pole and gives a 10-second allowance, pushed to
 * MenuManager once a second. Exiting plays the exit pole, hides the timer with -1 and takes 20
 * coins if the allowance ran out.
 */
using UnityEngine;

public class TicketCover : MonoBehaviour {
	public Animation entryPole;
	public Animation exitPole;
	bool atTheAirport;
	float entryTime;

	const float maxTime = 10;
	
	static TicketCover _ins;
	public static TicketCover ins
    {
        get
        {
            if(_ins == null){
                _ins = FindObjectOfType<TicketCover>();
            }
            return _ins;
        }
    }

	void Timer() {
		// entryTime holds the deadline, so this is the time left, clamped at 0. Example: entering
		// at 100 s gives a deadline of 110, and at 104 s the timer shows 6.
		float passedTime = entryTime - Time.time;
		if(passedTime < 0){
			passedTime = 0;
		}
		MenuManager.ins.SetTimer(passedTime);
	}

	public void Entering() {								// Ticket aldi
		entryPole.Play();

		atTheAirport = true;
		entryTime = Time.time + maxTime;
		InvokeRepeating("Timer", 0,1);
	}

	public void Exiting() {								// Ticket odedi ve cikti
		exitPole.Play();

		atTheAirport = false;
		MenuManager.ins.SetTimer(-1);
		CancelInvoke("Timer");
		
		if(entryTime - Time.time < 0){
			MenuManager.ins.AddCoin(-20);					// Ticket icin ayrilan sureyi gecerse para alir
		}
	}
}

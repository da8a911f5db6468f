/*
 * Runs one round of the driving game. It spawns the chosen car, fills the bus stop with a queue of
 * People, sends traffic and tow trucks down RoadLane lanes, scatters bonuses on Stop points and
 * scores each delivery. Start caches the child transforms of busPos, queuePos and carPos, then
 * starts the timed work: traffic and bonus coroutines that each chain into a new one, a walker
 * timer that re-invokes itself, and a first bus call; later buses come from Load. stationPeoples
 * is the shared queue: AddPeople appends to it, Load takes from its front and SendToPathWay pulls
 * a random early entry, and each change calls RefreshPeopleQueue to re-assign queue slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
		public Transform homePos;
        public Animation crashAnim;
		public AudioSource ambianceSound;
		public AudioClip goalSound;
        public AudioClip bonusSound;
        public AudioClip doorSound;
		public GameObject carPos;
		public GameObject busPos;
		public GameObject queuePos;
		public GameObject pathWayLeft;
		public GameObject pathWayRight;
		public GameObject tow;
		public GameObject[] bonus;
		public GameObject[] cars;
        public RoadLane[] lanes;
        public AudioClip[] crashSounds;
        public AudioClip[] screamSounds; 

        [HideInInspector]
        public List<People> stationPeoples;
        [HideInInspector]
        public Transform[] busPosList;

        private int goal = 0;
        private float ambulanceTimer = 0;
        private float trafficRate = 0.5f;
        private Transform[] bonusPosList;
        private Transform[] queuePosList;
        private static GameManager _ins;

        /// <summary>
        /// Lazily finds the scene's GameManager on first access and caches it; it stays null if no
        /// GameManager exists.
        /// </summary>
        public static GameManager ins {
            get { // whenever ins is referenced, this get is called
                if (_ins == null) { // if no ins, find
                    _ins = FindObjectOfType<GameManager>(); // if no ins, find
                }
                return _ins;
            }
        }

        /// <summary>
        /// Instantiates the selected car prefab from Resources/Cars/&lt;currentCarName&gt; in
        /// Awake, so the car is already in the scene when Start runs; an empty name spawns nothing.
        /// </summary>
        void Awake() {
            if (MenuManager.ins.currentCarName != string.Empty)
            {
                // spawn current car
                Instantiate(Resources.Load("Cars/" + MenuManager.ins.currentCarName));
            }
        }

		void Start ()
		{
			CarController.ins.InitForGame();

            if (SoundManager.ins.sounds)
            {
                ambianceSound.Play();
            }

			stationPeoples = new List<People> ();

			// Every lane starts green.
			for (int i = 0; i < lanes.Length; i++) {
				lanes [i].LightGreen ();
			}

			// Bus and queue slots are taken in child order, so queue slot 0, the front of the
			// line, is the first child of queuePos.
			busPosList = new Transform[busPos.transform.childCount];
			for (int i = 0; i < busPosList.Length; i++) {
				busPosList [i] = busPos.transform.GetChild (i).transform;
			}

			queuePosList = new Transform[queuePos.transform.childCount];
			for (int i = 0; i < queuePosList.Length; i++) {
				queuePosList [i] = queuePos.transform.GetChild (i).transform;
			}

			// Two passes over carPos: the first counts children named Stop, the second fills
			// bonusPosList with them in child order. With no Stop children, bonusPosList is left
			// unassigned.
			int stopCount = 0;
			for (int i = 0; i < carPos.transform.childCount; i++) {
				if (carPos.transform.GetChild (i).name == "Stop") {
					stopCount++;
				}
			}

			if (stopCount > 0) {
				int index = 0;
				bonusPosList = new Transform[stopCount];
				for (int i = 0; i < carPos.transform.childCount; i++) {
					if (carPos.transform.GetChild (i).name == "Stop") {
						bonusPosList [index] = carPos.transform.GetChild (i);
						index++;
					}
				}
			}

			if(!UserPrefs.GetBool("TutorialShowed", false))
            {
				MenuManager.ins.ShowTutorial ();
			}

			// The first bonus comes after 1–5 s, the first bus after 0.1 s, and the first walker
			// leaves the queue after 10–30 s except on the Airport map; traffic starts at once.
			Invoke ("CreateBonus", Random.Range (1f, 5f));
			Invoke ("CallBus", 0.1f);

			if (MainManager.currentMap != Maps.Airport) // airport has no people to pickup
				Invoke ("SendToPathWay", Random.Range (10f, 30f));

			CreateTraffic ();

            MainManager.launchCount = MainManager.launchCount + 1;
            MenuManager.ins.ChangePage (Pages.Game);
			MenuManager.ins.ResetMissionFinished ();

            MenuManager.CacheAds();

            // log screen
            CyreRa.Analytics.Instance.LogScreen ("Oyun " + MainManager.currentMap.ToString());
			
            CyreRa.Analytics.Instance.LogEvent ("Arabalar", "Oynandı", MenuManager.ins.currentCarName);
        }

		void Update ()
		{
			// Mission progress is checked only while the game page is shown.
			if (MenuManager.ins.currentPage != Pages.Game)
				return;

			// Check mission status.
			List<MissionsManager.Mission> missionList = MissionsManager.instance.GetCurrentMissions ();
			for (int i = 0; i < missionList.Count; i++) {
				if (missionList [i].isFinished == false) {

                    // Each frame, every unfinished mission's rules get the current session
                    // counters, car type and map, then report their status. A mission is flagged
                    // finished only once, so its message and 3 s hide coroutine start once per
                    // mission.
                    missionList[i].rules.SetCollectedNitro(MainManager.nitroCount);
                    missionList[i].rules.SetCollectedStopLight(MainManager.stopLightCount);
                    missionList[i].rules.SetCollectedCoin(MainManager.coinCount);
                    missionList[i].rules.SetEarnedCoin(Security.coin);
                    missionList[i].rules.SetTransportPassanger(Security.score);

                    missionList[i].rules.SetNearPassCount(MainManager.nearmissCount);

                    // Car type of player
                    InGameCarTypes carType = (InGameCarTypes)System.Enum.Parse(typeof(InGameCarTypes), MenuManager.ins.currentCarName);
                    missionList[i].rules.SetCarType((int)carType);
                    // Map type
                    missionList[i].rules.SetMapType((int)MainManager.currentMap);

                    // Player loop count
                    missionList[i].rules.SetLoopCount(MainManager.loopCount);
					
                    // Check status.
					var missionsStatus = missionList [i].rules.GetMissionsStatus ();
					if (missionsStatus == MissionsManager.MissionStatus.Finished) {
						missionList [i].isFinished = true;

                        // Show message for the finished mission.
                        MenuManager.ins.ShowMissionFinished (missionList [i].id);

						// Hide message for the finished mission.
						StartCoroutine ("HideMissionFinished");

						Debug.Log (missionList [i].id + ": Mission Finished");
					}
				}
			}
		}

		/// <summary>
		/// Started by name for each finished mission; hides the mission message 3 s later.
		/// </summary>
		IEnumerator HideMissionFinished ()
		{
			yield return new WaitForSeconds (3f);
			MenuManager.ins.HideMissionFinished ();
		}

		void SendToPathWay ()
		{
			// Reschedules itself first, so the loop keeps going even when this call returns early.
			// At difficulty 1 the next call comes 20–50 s later; at difficulty 3 it comes 20–30 s
			// later.
			Invoke ("SendToPathWay", Random.Range (20f, 20f + 30f / MainManager.difficulty));
			// Picks one of the first five queued people, or fewer if the queue is shorter. With an
			// empty queue, count is 0 and the index check below returns; the same check skips
			// destroyed entries.
			int count = 5;

			if (count > stationPeoples.Count)
				count = stationPeoples.Count;

			int id = Random.Range (0, count);

			if (id >= stationPeoples.Count || !stationPeoples [id])
				return;

			People people = stationPeoples [id];

			// Random.Range(0, 100) yields 0–99, so values 51–99 (49 of 100) send the person to the
			// left path and the rest send them to the right.
			if (Random.Range (0, 100) > 50) {
				people.GoPathWay (pathWayLeft);
			} else {
				people.GoPathWay (pathWayRight);
			}

			// Removing the person lets everyone behind them move up a slot.
			stationPeoples.Remove (people);

			RefreshPeopleQueue ();
		}

		/// <summary>
		/// Stops every lane whose groupId matches; People call this with 0–3 when they reach a
		/// Stop0–Stop3 waypoint.
		/// </summary>
		public void StopLanes (int groupId)
		{
			for (int i = 0; i < lanes.Length; i++) {
				if (lanes [i].groupId == groupId) {
					lanes [i].StopLane ();
				}
			}
		}

		/// <summary>
		/// Moves up to count people from the front of the queue into the car. count is clamped to
		/// the queue size, so an empty queue loads nobody and skips the balloon and door sound.
		/// Example: count 4 with 3 waiting loads 3 people and shows 3.
		/// </summary>
		public void Load (int count)
		{
			bool hasPeople = false;
			if (count > stationPeoples.Count) {
				count = stationPeoples.Count;
			}

			for (int i = 0; i < count; i++) {
				People people = stationPeoples [0];
				stationPeoples.Remove (people);
				people.Embus ();
				hasPeople = true;
			}

			if (hasPeople) {
				CarBalloon.ins.Show (count);
				if (SoundManager.ins.sounds) {
					GetComponent<AudioSource>().PlayOneShot (doorSound);
				}
				RefreshPeopleQueue ();
			}

            // kilitlenme sorunu
            if (stationPeoples.Count <= CarController.ins.capacity)
            {
                // Another bus is sent whenever the people left waiting number no more than the
                // car's capacity, zero included.
                CallBus ();
            }
        }

		/// <summary>
		/// Every People child of the car is sent to homePos and walks off. Their prize values
		/// become coins and their number becomes score; an empty car changes nothing.
		/// </summary>
		public void Goal ()
		{
			var peoples = CarController.ins.carTransform.GetComponentsInChildren<People> ();

			if (peoples != null && peoples.Length > 0) {
				int coinValue = 0;
				int passengers = 0;

				for (int i = 0; i < peoples.Length; i++) {
					peoples [i].goingPos = homePos;
					peoples [i].Descend ();
					coinValue += peoples[i].prize;
					passengers = passengers + 1;
				}

				goal++;

				// Difficulty rises when goal reaches difficulty squared: from 1 it becomes 2 at
				// the 1st goal, 3 at the 4th and 4 at the 9th. Each rise cuts the traffic interval
				// by 0.15 s (0.5, 0.35, 0.2), with a floor of 0.05.
				if (goal == MainManager.difficulty * MainManager.difficulty) {
					MainManager.difficulty++;
					trafficRate = trafficRate - 0.15f;

					if (trafficRate < 0.05f)
						trafficRate = 0.05f;
				}
                
				MenuManager.ins.AddScore(passengers);
                MenuManager.ins.AddCoin(coinValue);

				MainManager.loopCount = MainManager.loopCount + 1;

				// A passenger balloon still on screen is hidden with the game-over sound.
				if (CarBalloon.ins.state) {
					SoundManager.ins.PlayFromPool (AudioType.GAME_OVER);
					CarBalloon.ins.Hide ();
				}

				// Play sound
				if (SoundManager.ins.sounds) {
					GetComponent<AudioSource>().PlayOneShot (goalSound);
				}
			}
		}

		/// <summary>
		/// Each near miss is worth one coin. Each call unlocks only the highest tier reached: at a
		/// count of 55, only the 50 achievement call is made.
		/// </summary>
		public void Nearmiss()
        {
			MainManager.nearmissCount++;
			MenuManager.ins.AddCoin (1);

			if (MainManager.nearmissCount >= 100)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_100");
			}
			else if (MainManager.nearmissCount >= 50)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_50");
			}
			else if (MainManager.nearmissCount >= 10)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NEARMISS_10");
			}
			
		}

		/// <summary>
		/// Each call unlocks only the highest tier reached: a count of 4 makes only the 3
		/// achievement call.
		/// </summary>
		public void NonStop()
        {
			MainManager.nonStopCount++;

			if (MainManager.nonStopCount >= 6)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_6");
			}
			else if(MainManager.nonStopCount >= 3)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_3");
			}
			else if(MainManager.nonStopCount >= 1)
			{
				PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_NONSTOP_1");
			}
		}

		void CallBus ()
		{
			if (!MainManager.gameEnded)
				BusController.ins.GoStation ();
		}

		/// <summary>
		/// Stopping the coroutine by name before starting it again keeps at most one tow spawn
		/// pending.
		/// </summary>
		public void CallTow ()
		{
			if (!MainManager.gameEnded) {
				StopCoroutine("CallTowCoroutine");
				StartCoroutine("CallTowCoroutine");
			}
		}

		IEnumerator CallTowCoroutine ()
		{
			// Does nothing while the player's car is on no lane (currentLane -1). Otherwise it
			// waits until that lane's last spawn is older than 2 - speed/25 s (at difficulty 1,
			// speed 15 gives 1.4 s), then sends a tow at double speed on the car's lane and
			// records it in the lane.
			if (CarController.ins.currentLane > -1) {
				int selectedLane = CarController.ins.currentLane;
				float speed = 10 + MainManager.difficulty * 5;
				while (Time.time - lanes [selectedLane].lastAddedTime < 2 - speed / 25) {
					yield return new WaitForEndOfFrame ();
				}

				GameObject newCarObj = Instantiate (tow);
				TrafficCar car = newCarObj.GetComponent<TrafficCar> ();
				newCarObj.gameObject.SetActive (true);
				car.lane = lanes [selectedLane];
				car.Drive (speed * 2);
				car.lane.cars.Add (car);
				car.lane.lastAddedTime = Time.time;
			}
		}

		/// <summary>
		/// Every traffic coroutine ends by calling this, so the chain stops here once the game has
		/// ended.
		/// </summary>
		void CreateTraffic ()
		{
			if (!MainManager.gameEnded)
				StartCoroutine (CreateTrafficCoroutine ());
		}

		IEnumerator CreateTrafficCoroutine ()
		{
			// Speed is 10 + 5*difficulty ± 2, so 13–17 at difficulty 1. The lane needs its last
			// spawn to be older than 3 - speed/25 s, about 2.3–2.5 s at difficulty 1; while
			// waiting, a new random lane is tried each frame.
			int selectedLane = Random.Range (0, lanes.Length);
			float speed = 10 + MainManager.difficulty * 5 + Random.Range (-2f, 2f);

			while (Time.time - lanes [selectedLane].lastAddedTime < 3 - speed / 25) {
				selectedLane = Random.Range (0, lanes.Length);
				yield return new WaitForEndOfFrame ();
			}

			// A car is added only to an open lane or to one holding fewer than two cars; otherwise
			// this round spawns nothing and just waits trafficRate.
			if (lanes [selectedLane].state == LaneState.Open || lanes [selectedLane].cars.Count < 2) {
				int selectedCar = Random.Range (0, cars.Length);
				// On the Airport map the prefab range depends on the lane index: lanes 0–2 use
				// index 14 to the end of cars, lanes 5 and up use 0–13, and lanes 3–4 use 7–19.
				// The cars array must be ordered to match.
				if (MainManager.currentMap == Maps.Airport) {
					if (selectedLane < 3) {
						selectedCar = Random.Range (14, cars.Length); // right
					} else if (selectedLane > 4) {
						selectedCar = Random.Range (0, 14); // left
					} else {
						selectedCar = Random.Range (7, 20); // midle
					}
				}

				// Emergency vehicles spawn at least 5 s apart. A pick that comes too early
				// restarts through CreateTraffic at once with a new lane and speed, skipping the
				// trafficRate wait. Emergency vehicles that do spawn drive at double speed.
				if (cars [selectedCar].GetComponent<TrafficCar> ().vehicleType == VehicleTypes.Emergency) {
					if ((Time.time - ambulanceTimer) < 5) {
						CreateTraffic ();
						yield break;
					}

					ambulanceTimer = Time.time;
				}

				// Create car.
				GameObject newCarObj = Instantiate (cars [selectedCar]);
				TrafficCar car = newCarObj.GetComponent<TrafficCar> ();

				newCarObj.SetActive (true);
				car.lane = lanes [selectedLane];

				if (car.vehicleType == VehicleTypes.Emergency) {
					speed *= 2;
				}

				car.Drive (speed);
				car.lane.cars.Add (car);
				car.lane.lastAddedTime = Time.time;
			}

			// Each round waits trafficRate, which Goal lowers, before starting the next coroutine.
			yield return new WaitForSeconds (trafficRate);
			CreateTraffic ();
		}

		void CreateBonus ()
		{
			StartCoroutine (CreateBonusCoroutine ());
		}

		/// <summary>
		/// Picks a Stop point that holds no bonus (no children) and is at least 10 units from the
		/// player's car, trying one random point per frame. It keeps waiting for as long as every
		/// point is taken or too near. Parenting the new bonus to the point is what marks it taken.
		/// </summary>
		IEnumerator CreateBonusCoroutine ()
		{
			int posId = Random.Range (0, bonusPosList.Length);

			while (bonusPosList [posId].childCount > 0 || Vector3.Distance (bonusPosList [posId].position, CarController.ins.carTransform.position) < 10) {
				posId = Random.Range (0, bonusPosList.Length);
				yield return new WaitForEndOfFrame ();
			}

			GameObject newBonus = Instantiate (bonus [Random.Range (0, bonus.Length)]);
			newBonus.transform.parent = bonusPosList [posId];
			newBonus.transform.localPosition = Vector3.zero;

			// The next bonus comes after 3 to 20/difficulty seconds, e.g. 3–20 s at difficulty 1
			// and 3–10 s at difficulty 2.
			yield return new WaitForSeconds (Random.Range (3f, 20f / MainManager.difficulty));
			CreateBonus ();
		}

		/// <summary>
		/// Pause counts a stop light and stops every lane regardless of group; Nitro starts the
		/// car's nitro mode; Coin adds 20 coins. The bonus sound plays for any type.
		/// </summary>
		public void GetBonus(BonusTypes type)
        {
			switch (type) {
			case BonusTypes.Pause:
				MainManager.stopLightCount++;

				for (int i = 0; i < lanes.Length; i++) {
					lanes [i].StopLane ();
				}

				break;
			case BonusTypes.Nitro:
				MainManager.nitroCount++;
				CarController.ins.NitroMode ();
				break;
			case BonusTypes.Coin:
				MainManager.coinCount++;
				MenuManager.ins.AddCoin (20);
				break;
			}

			// Play sound
			if (SoundManager.ins.sounds) {
				GetComponent<AudioSource>().PlayOneShot (bonusSound);
			}
		}

		/// <summary>
		/// Appends a person to the back of the queue and re-assigns every queue slot.
		/// </summary>
		public void AddPeople (People people)
		{
			stationPeoples.Add (people);
			RefreshPeopleQueue ();

		}

		/// <summary>
		/// Person i walks to queue slot i, and people past the last slot share it. With 4 slots and
		/// 6 people, people 4 and 5 both target slot 3. Each call restarts every person's walk, and
		/// GoStation idles anyone already on their slot.
		/// </summary>
		void RefreshPeopleQueue ()
		{
			for (int i = 0; i < stationPeoples.Count; i++) {
				if (i < queuePosList.Length) {
					stationPeoples [i].goingPos = queuePosList [i];
				} else {
					stationPeoples [i].goingPos = queuePosList [queuePosList.Length - 1];
				}

				stationPeoples [i].speed = 0.5f;
				stationPeoples [i].GoStation ();
			}
		}

		/// <summary>
		/// A crash with an emergency vehicle costs 10 coins, but only during active play; the
		/// camera shake, sounds and GameContinue happen for every crash.
		/// </summary>
		public void Crash (bool isEmergency)
		{
			if (!MainManager.gameEnded && !MainManager.gamePaused && isEmergency) {
				MenuManager.ins.AddCoin (-10);
			}

			crashAnim.Play ("CameraCrash");
			if (SoundManager.ins.sounds) {
				GetComponent<AudioSource>().PlayOneShot (crashSounds [Random.Range (0, crashSounds.Length)]);
				GetComponent<AudioSource>().PlayOneShot (screamSounds [Random.Range (0, screamSounds.Length)]);
			}

			MenuManager.ins.GameContinue ();
		}

		/// <summary>
		/// Calls BtnPause on both pause and resume, since state is not checked.
		/// </summary>
		void OnApplicationPause(bool state)
        {
			MenuManager.ins.BtnPause ();
        }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Player.Build;

namespace Player
{
    // The five maps: a loop of car checkpoints crossing traffic lanes that run from x = -50 to 50.
    public static class MapScene
    {
        const float UpX = 0f, DownX = 8f;

        // A lane at depth z; its cars face back along their drive, and stop lines wait before the crossings.
        public static RoadLane Lane(GameObject parent, string name, int group, float z, bool rightToLeft)
        {
            GameObject lane = At(parent, name, 0, 0, z);
            RoadLane road = lane.AddComponent<RoadLane>();
            road.groupId = group;
            road.rightToLeft = rightToLeft;
            At(lane, "leftPos", -50, 0, 0).transform.localRotation = Quaternion.Euler(0, -90, 0);
            At(lane, "rightPos", 50, 0, 0).transform.localRotation = Quaternion.Euler(0, 90, 0);
            foreach (var stop in new[] { ("leftStop", UpX - 5f), ("rightStop", DownX + 5f) })
            {
                GameObject line = At(lane, stop.Item1, stop.Item2, 0, 0);
                line.tag = "LightStop";
                Sphere(line, 1f, true);
                line.SetActive(false);
            }
            road.leftLight = Light(lane, "LightLeft", UpX - 5f);
            road.rightLight = Light(lane, "LightRight", DownX + 5f);
            return road;
        }

        static GameObject Light(GameObject lane, string name, float x)
        {
            GameObject light = At(lane, name, x, 0, 2);
            Hidden(light, "light_red");
            Hidden(light, "light_yellow");
            Node(light, "light_green");
            return light;
        }

        static void Point(GameObject parent, string name, float x, float z, int laneNo = -1, bool stop = true)
        {
            GameObject point = new GameObject(name);
            point.transform.SetParent(parent.transform, false);
            point.transform.localPosition = new Vector3(x, 0, z);
            point.transform.localRotation = Quaternion.Euler(0, x == UpX ? 0 : 180, 0);
            if (stop) point.AddComponent<StopScript>().laneNo = laneNo;
        }

        // The loop: up at x = 0 through Load, the lanes and Goal; back down at x = 8.
        static void Loop(GameObject carPos, float[] lanes, float station)
        {
            Point(carPos, "Home", UpX, 0);
            Point(carPos, "Load", UpX, 3, stop: false);
            for (int i = 0; i < lanes.Length; i++)
            {
                if (lanes[i] > station && (i == 0 || lanes[i - 1] < station)) Point(carPos, "Station", UpX, station);
                Point(carPos, "Stop", UpX, lanes[i] - 2.5f, i);
            }
            float goal = lanes.Last() + 6f;
            Point(carPos, "Goal", UpX, goal, stop: false);
            Point(carPos, "Turn", DownX, goal, stop: false);
            for (int i = lanes.Length - 1; i >= 0; i--)
            {
                Point(carPos, "Stop", DownX, lanes[i] + 2.5f, i);
                if (lanes[i] > station && (i == 0 || lanes[i - 1] < station)) Point(carPos, "Station", DownX, station);
            }
            Point(carPos, "Turn", DownX, 0, stop: false);
        }

        static GameObject PathWay(string name, float x, float[] lanes)
        {
            GameObject path = At(Root(name), "Start", x, 0, -2).transform.parent.gameObject;
            for (int i = 0; i < lanes.Length; i++)
                At(path, "Stop" + i, x, 0, lanes[i] - 2.5f);
            At(path, "End", x, 0, lanes.Last() + 4f);
            return path;
        }

        public static void Build(Host host, Maps map)
        {
            float[] z = map == Maps.Airport ? new[] { 10f, 15f, 25f, 30f, 40f, 45f } : new[] { 10f, 15f, 25f, 30f };
            float station = 20f;

            Root("Sun", false, typeof(Light)).transform.eulerAngles = new Vector3(50, -30, 0);
            Root("Explosion", false, typeof(ParticleSystem));
            GameObject cam = Root("Main Camera", false, typeof(Camera), typeof(FollowCamera), typeof(Animation));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(4, 40, -12);
            cam.transform.eulerAngles = new Vector3(70, 0, 0);
            FollowCamera follow = cam.GetComponent<FollowCamera>();
            follow.limits = new Vector2(-12, 20);

            GameObject lanes = Root("Lanes");
            RoadLane[] roads = z.Select((depth, i) => Lane(lanes, "Lane" + i, i, depth, i % 2 == 1)).ToArray();
            GameObject gm = Root("GameManager", false, typeof(GameManager));
            GameManager game = gm.GetComponent<GameManager>();
            Sound(gm);
            game.ambianceSound = Sound(Node(gm, "Ambiance"), map + " ambiance");
            game.crashAnim = cam.GetComponent<Animation>();
            game.goalSound = new AudioClip("goal");
            game.bonusSound = new AudioClip("bonus");
            game.doorSound = new AudioClip("door");
            game.crashSounds = Clips("crash1", "crash2");
            game.screamSounds = Clips("scream1", "scream2");
            game.homePos = At(Root("HomePos"), "Door", -6, 0, z.Last() + 8).transform;

            game.lanes = roads;
            game.carPos = Root("CarPos");
            Loop(game.carPos, z, station);

            game.busPos = Root("BusPos");
            At(game.busPos, "Start", -60, 0, -4);
            At(game.busPos, "Station", -15, 0, -4);
            At(game.busPos, "Leave", 60, 0, -4);
            game.queuePos = Root("QueuePos");
            for (int i = 0; i < 8; i++) At(game.queuePos, "Queue" + i, -3 - i * 1.2f, 0, 3);
            game.pathWayLeft = PathWay("PathWayLeft", -25, z);
            game.pathWayRight = PathWay("PathWayRight", 25, z);

            GameObject bus = Root("Bus", false, typeof(BusController));
            BusController bc = bus.GetComponent<BusController>();
            Sound(bus);
            bc.gatePos = At(bus, "Gate", 2, 0, 2).transform;
            bc.startSound = new AudioClip("bus start");
            bc.stopSound = new AudioClip("bus stop");
            bc.poeples = new[] { Prefabs.People("Man"), Prefabs.People("Woman"), Prefabs.People("Kid") };

            game.tow = Prefabs.Traffic("Tow", VehicleTypes.Tow);
            game.bonus = new[] { Prefabs.Bonus(BonusTypes.Pause), Prefabs.Bonus(BonusTypes.Nitro), Prefabs.Bonus(BonusTypes.Coin) };
            int count = map == Maps.Airport ? 20 : 6;
            game.cars = Enumerable.Range(0, count)
                .Select(i => Prefabs.Traffic(map + "Car" + i, i % 6 == 5 ? VehicleTypes.Emergency : VehicleTypes.Normal))
                .ToArray();

            if (map == Maps.Upstate)
            {
                SpeedyManager speedy = Root("SpeedyManager", false, typeof(SpeedyManager)).GetComponent<SpeedyManager>();
                speedy.signals = Hidden(speedy.gameObject, "Signals");
                speedy.minSecPerLane = 3f;
                speedy.maxSecCreate = 6f;
                speedy.speedyCars = new[] { Prefabs.Speedy("SpeedyRed"), Prefabs.Speedy("SpeedyBlue") };
                speedy.lanes = new[] { game.lanes[0], game.lanes[2] };
            }
            if (map == Maps.Military)
            {
                WeaponManager weapons = Root("WeaponManager", false, typeof(WeaponManager)).GetComponent<WeaponManager>();
                weapons.signals = Hidden(weapons.gameObject, "Signals");
                weapons.bullet = Prefabs.Bullet();
                weapons.fireTime = 1.5f;
                weapons.fireRandomRange = new Vector2(5, 10);
                weapons.lanes = new[] { game.lanes[1], game.lanes[3] };
            }
            if (map == Maps.Airport)
            {
                TicketCover cover = Root("TicketCover", false, typeof(TicketCover)).GetComponent<TicketCover>();
                cover.entryPole = Node(cover.gameObject, "EntryPole", typeof(Animation)).GetComponent<Animation>();
                cover.exitPole = Node(cover.gameObject, "ExitPole", typeof(Animation)).GetComponent<Animation>();
                foreach (var gate in new[] { ("Entry", UpX, 6f), ("Exit", DownX, 5f) })
                {
                    GameObject g = At(cover.gameObject, gate.Item1, gate.Item2, 0, gate.Item3);
                    g.tag = "TicketCover";
                    Sphere(g, 0.5f, true);
                }
            }
            if (map == Maps.Farm)
                Root("Windmill", false, typeof(RotateX)).transform.position = new Vector3(-30, 8, 40);
        }
    }
}

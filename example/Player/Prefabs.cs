using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    // The prefabs: the cars of the cars page, traffic, the tow truck, people, bonuses, speedy cars, bullets and list items.
    public static class Prefabs
    {
        public class CarSpec
        {
            public string name;
            public int price;
            public string product;
            public CarTypes type;
            public float speed;
            public int capacity;
        }

        static CarSpec Spec(string name, int price, string product, CarTypes type, float speed, int capacity)
        {
            return new CarSpec { name = name, price = price, product = product, type = type, speed = speed, capacity = capacity };
        }

        // One entry for every InGameCarTypes car; the first is free, the others are bought with coins or at the store.
        public static readonly List<CarSpec> Cars = new List<CarSpec>
        {
            Spec("TaxiYellow", 0, "", CarTypes.Normal, 12, 2),
            Spec("TaxiGreen", 500, "", CarTypes.Normal, 12, 2),
            Spec("TaxiPink", 750, "", CarTypes.Normal, 13, 2),
            Spec("TaxiVanYellow", 1500, "", CarTypes.Normal, 11, 4),
            Spec("TaxiVanBlue", 2000, "", CarTypes.Normal, 12, 4),
            Spec("Minibus", 3000, "", CarTypes.Normal, 10, 6),
            Spec("LongCar", 4000, "", CarTypes.Normal, 13, 3),
            Spec("Limuzin", 6000, "car_limuzin", CarTypes.Normal, 14, 4),
            Spec("SportCarRed", 8000, "", CarTypes.Normal, 16, 2),
            Spec("SportCarOrange", 9000, "", CarTypes.Normal, 16, 2),
            Spec("SportCarPurple", 10000, "car_sport", CarTypes.Normal, 17, 2),
            Spec("Police", 12000, "car_police", CarTypes.Emergency, 15, 3),
            Spec("Swat", 14000, "", CarTypes.Emergency, 14, 6),
            Spec("ArmorCar", 16000, "", CarTypes.Normal, 12, 4),
            Spec("Bus", 18000, "", CarTypes.Normal, 9, 10),
            Spec("BusBig", 20000, "car_bus", CarTypes.Normal, 8, 14),
            Spec("Truck", 20000, "", CarTypes.Normal, 10, 8),
            Spec("TroopCarGreen", 22000, "", CarTypes.Normal, 11, 8),
            Spec("TroopCarBrown", 22000, "", CarTypes.Normal, 11, 8),
            Spec("TroopCarGray", 24000, "", CarTypes.Normal, 11, 8),
            Spec("ApcGreen", 26000, "", CarTypes.Apc, 10, 6),
            Spec("ApcGray", 26000, "", CarTypes.Apc, 10, 6),
            Spec("TankGray", 30000, "", CarTypes.Tank, 8, 4),
            Spec("TankBrown", 0, "car_tank", CarTypes.Tank, 8, 4),
        };

        public static void Register()
        {
            foreach (CarSpec spec in Cars)
            {
                CarSpec s = spec;
                Engine.RegisterPrefab("Cars/" + s.name, Engine.Prefab(() => Car(s)));
            }
        }

        public static GameObject Car(CarSpec spec)
        {
            GameObject car = new GameObject(spec.name);
            car.tag = "Car";
            CarController cc = car.AddComponent<CarController>();
            cc.name = spec.name;
            cc.price = spec.price;
            cc.product = spec.product;
            cc.carType = spec.type;
            cc.ingameCarType = (InGameCarTypes)Enum.Parse(typeof(InGameCarTypes), spec.name);
            cc.speed = spec.speed;
            cc.capacity = spec.capacity;
            cc.locked = spec.name != "TaxiYellow";
            cc.defaultMat = new Material(spec.name);
            car.AddComponent<Rigidbody>();
            Sound(car, "engine").loop = true;
            Sphere(car, 1f);
            At(car, "hookPos", 0, 0.5f, 1.5f);
            At(car, "lookPos", 0, 0, 3);
            Node(car, "shadow_left");
            Node(car, "shadow_right");
            Add<ParticleSystem>(car, "fire").enableEmission = false;
            Add<ParticleSystem>(car, "egsoz");
            Add<ParticleSystem>(car, "nitro").enableEmission = false;
            Sound(Node(car, "nitro"), "nitro");
            Add<MeshRenderer>(car, "body").material = cc.defaultMat;
            return car;
        }

        // Moving traffic: a solid collider and a larger trigger sensor on one object, under half the lane spacing so it senses its own lane only.
        public static GameObject Traffic(string name, VehicleTypes type)
        {
            return Engine.Prefab(() =>
            {
                GameObject t = new GameObject(name);
                t.tag = "TrafficCar";
                TrafficCar car = t.AddComponent<TrafficCar>();
                car.vehicleType = type;
                car.horn = new AudioClip("horn");
                t.AddComponent<Rigidbody>();
                Sphere(t, 1f);
                Sphere(t, 2.4f, true);
                Sound(t, "traffic").loop = true;
                Node(t, "shadow_left");
                Node(t, "shadow_right");
                Add<MeshRenderer>(t, "body").material = new Material(name);
                if (type == VehicleTypes.Tow)
                {
                    GameObject hook = Node(t, "hook", typeof(HookScript), typeof(Rigidbody));
                    Sphere(hook, 2.5f, true);
                }
                return t;
            });
        }

        public static GameObject People(string name)
        {
            return Engine.Prefab(() =>
            {
                GameObject p = new GameObject(name, typeof(People));
                Node(p, "shadow");
                return p;
            });
        }

        public static GameObject Bonus(BonusTypes type)
        {
            return Engine.Prefab(() =>
            {
                GameObject b = new GameObject("Bonus" + type);
                b.tag = "Bonus";
                BonusScript bonus = b.AddComponent<BonusScript>();
                bonus.bonusType = type;
                bonus.lifeTime = 8f;
                Sphere(b, 1f, true);
                return b;
            });
        }

        public static GameObject Speedy(string name)
        {
            return Engine.Prefab(() =>
            {
                GameObject s = new GameObject(name);
                s.tag = "SpeedyCar";
                SpeedyCar car = s.AddComponent<SpeedyCar>();
                car.speed = 45f;
                car.horn = new AudioClip("horn");
                s.AddComponent<Rigidbody>();
                Sphere(s, 1f);
                Sphere(s, 3f, true);
                Sound(s, "speedy");
                Node(s, "shadow_left");
                Node(s, "shadow_right");
                return s;
            });
        }

        public static GameObject Bullet()
        {
            return Engine.Prefab(() =>
            {
                GameObject b = new GameObject("Bullet");
                b.tag = "WeaponBullet";
                WeaponBullet bullet = b.AddComponent<WeaponBullet>();
                bullet.speed = 40f;
                b.AddComponent<Rigidbody>();
                Sphere(b, 0.5f);
                Sound(b, "shot");
                GameObject explosion = Node(b, "explosion", typeof(ParticleSystem), typeof(Explosion));
                explosion.SetActive(false);
                bullet.explosion = explosion;
                return b;
            });
        }

        // A mission line of the missions page and the game-over page.
        public static GameObject MissionItem()
        {
            return Engine.Prefab(() =>
            {
                GameObject item = Root("MissionItem", true);
                Label(item, "title");
                Label(item, "prize");
                Node(item, "coin");
                Node(item, "check");
                return item;
            });
        }

        // A mission line of the missions popup.
        public static GameObject MissionPanelItem()
        {
            return Engine.Prefab(() =>
            {
                GameObject item = Root("MissionPanelItem", true, typeof(RawImage));
                Label(item, "title");
                Label(item, "AreaRight/awardPanel/amount");
                Add<Button>(item, "AreaRight/buttonWatchAndEarn");
                Add<Button>(item, "AreaRight/buttonCollect");
                Node(item, "AreaRight/iconCheck");
                Node(item, "selectedItemBg", typeof(RawImage), typeof(ScrollRawImage));
                Label(item, "iconAreaLeft/number");
                return item;
            });
        }
    }
}

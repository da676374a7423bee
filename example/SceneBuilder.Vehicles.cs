using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// A world's VehicleManager with its prefabs: traffic, three military levels (a patrol car, a
    /// fast chaser and a ranged missile launcher) and a helicopter; "fantasy" gives the same kinds
    /// under medieval names.
    /// </summary>
    public static VehicleManager BuildVehicleManager(string world)
    {
        bool fantasy = world == "fantasy";
        VehicleManager manager = Make<VehicleManager>(fantasy ? "Fantasy Vehicles" : "City Vehicles");

        // Traffic is 5 long: a car waiting to turn left stops 8.4 before the junction's centre, so
        // its nose stays out of the crossing lane, where the crossing car's IsVehicleInFront looks.
        manager.trafficPrefabs = new NonHostileVehicle[]
        {
            MakeVehicle<NonHostileVehicle>(fantasy ? "Cart" : "Car", 10f, new Vector3(3, 2, 5), GameData.TrafficLayer),
            MakeVehicle<NonHostileVehicle>(fantasy ? "Carriage" : "Taxi", 12f, new Vector3(3, 2, 5), GameData.TrafficLayer),
            MakeVehicle<NonHostileVehicle>(fantasy ? "Hay Wagon" : "Van", 8f, new Vector3(3, 3, 5), GameData.TrafficLayer),
        };

        MilitaryVehicle patrol = MakeMilitary(fantasy ? "Guard" : "Police Car", 1, 10f, 20f, 40f);
        MilitaryVehicle chaser = MakeMilitary(fantasy ? "Cavalry" : "Swat Car", 2, 12f, 28f, 50f);
        MilitaryVehicle launcher = MakeMilitary(fantasy ? "Catapult" : "Tank", 3, 6f, 6f, 60f);
        launcher.ranged = true;
        launcher.shootsMissile = true;
        launcher.canTurnOnSpot = true;
        launcher.shotInterval = 3f;
        launcher.missileDamage = 1;
        launcher.spawnPoint = Make("Spawn Point", launcher.transform);
        launcher.spawnPoint.transform.localPosition = new Vector3(0, 3, -4);
        manager.militaryPrefabs = new MilitaryVehicle[] { patrol, chaser, launcher };

        Helicopter helicopter = MakeVehicle<Helicopter>(fantasy ? "Dragon" : "Helicopter", 8f, new Vector3(4, 3, 8), GameData.HelicopterLayer);
        helicopter.rotor = Make(fantasy ? "Wings" : "Rotor", helicopter.transform);
        helicopter.spawnPoint = Make("Spawn Point", helicopter.transform);
        helicopter.spawnPoint.transform.localPosition = new Vector3(0, -1, -4);
        helicopter.range = 40f;
        helicopter.turnSpeed = 2f;
        helicopter.shotInterval = 2f;
        helicopter.missileDamage = 1;
        manager.helicopterPrefabs = new Helicopter[] { helicopter };

        return manager;
    }

    // A vehicle prefab with its collider on its own object and a kinematic body for the wreck.
    static T MakeVehicle<T>(string name, float speed, Vector3 size, int layer) where T : Vehicle
    {
        T vehicle = MakePrefab<T>(name);
        vehicle.speed = speed;
        vehicle.boxCollider = AddBox(vehicle.gameObject, size, layer);
        vehicle.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        return vehicle;
    }

    static MilitaryVehicle MakeMilitary(string name, int threatLevel, float speed, float attackSpeed, float range)
    {
        MilitaryVehicle vehicle = MakeVehicle<MilitaryVehicle>(name, speed, new Vector3(3, 2, 6), GameData.PatrolMilitaryLayer);
        vehicle.threatLevel = threatLevel;
        vehicle.attackSpeed = attackSpeed;
        vehicle.turnSpeed = 3f;
        vehicle.range = range;
        vehicle.ramDamage = 1;
        return vehicle;
    }
}

/*
 * Catches a stopped player car that touches this hook. The car is locked to the hook's Rigidbody
 * with a ConfigurableJoint, loses 20 coins, and the game ends.
 */
using UnityEngine;

public class HookScript : MonoBehaviour {
    /// <summary>
    /// Local position at Start; it is restored after the hook is snapped to the car's hook point.
    /// </summary>
    Vector3 hookPos;

    void Start() {
        hookPos = transform.localPosition;
    }

    void OnTriggerEnter(Collider other) {

        if (MainManager.gameEnded || MainManager.gamePaused)
            return;

        if (other.tag == "Car") {
            CarController car = other.GetComponent<CarController>();
            // Only a car that is not driving and not already caught is taken, so the penalty and
            // GameEnd run once; nothing happens while the game is ended or paused.
            if (!car.driving && !car.caught) {
                car.caught = true;
                transform.position = car.hookPos.position;
                Rigidbody rigidbody = other.gameObject.GetComponent<Rigidbody>();
                rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
                ConfigurableJoint joint = other.gameObject.AddComponent<ConfigurableJoint>();
                joint.connectedBody = gameObject.GetComponent<Rigidbody>();
                joint.anchor = car.hookPos.localPosition;
                joint.axis = new Vector3(0, 1, 0);
                joint.enableCollision = true;
                joint.xMotion = ConfigurableJointMotion.Locked;
                joint.yMotion = ConfigurableJointMotion.Locked;
                joint.zMotion = ConfigurableJointMotion.Locked;
                transform.localPosition = hookPos;
                MenuManager.ins.AddCoin(-20);

                MenuManager.ins.GameEnd();
            }
        }
    }
}

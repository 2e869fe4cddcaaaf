/*
 * When a layer-8 collider enters the trigger, marks the button done and sets its AnimateSprite
 * speed to 2. If a trainCar is assigned, it also clears that car's TrainScript connected flag and
 * destroys the car's DistanceJoint2D.
 */
using System;

using UnityEngine;


[Serializable]
public class ButtonScript :
  MonoBehaviour
{
    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        if (((Component) trig).gameObject.layer == 8)
        {
            this.done = true;
            ((AnimateSprite) this.GetComponent(typeof(AnimateSprite))).spriteSpeed = 2;
            if ((bool) this.trainCar)
            {
                ((TrainScript) this.trainCar.GetComponent(typeof(TrainScript))).connected = false;
                UnityEngine.Object.Destroy((DistanceJoint2D) this.trainCar.GetComponent(typeof(DistanceJoint2D)));
            }
        }
    }

    public virtual void Main()
    {
    }

    public bool done;

    public Transform trainCar;
}

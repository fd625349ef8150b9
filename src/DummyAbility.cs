/*
 * Completes at once: Activate calls Triggered and then Finished.
 */
using UnityEngine;
public class DummyAbility : PlayerAbility {
    public override void Activate (){
        Triggered();
        Finished ();
    }
}

/*
 * Registers itself as the joystick on the third-person input component of the object tagged
 * Player.
 */
using UnityEngine;

public class FixedJoystick : Joystick
{
    void Start()
    {
        base.Start();
        GameObject.FindGameObjectWithTag("Player").GetComponent<Invector.vCharacterController.vThirdPersonInput>().playerJoystick = this;
        
    }

    
}

// Stand-in for the touch movement controller: the game only switches it on and off.
using UnityEngine;

public class FPSInputControllerMobile : MonoBehaviour
{
}

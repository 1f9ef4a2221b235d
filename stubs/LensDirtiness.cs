// Stand-in for the asset store's LensDirtiness (a camera image effect): a component the game turns on and off, draws nothing.
using UnityEngine;

public class LensDirtiness : MonoBehaviour
{
}

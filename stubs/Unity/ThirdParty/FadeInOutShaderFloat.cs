// Stand-in for the effect package's FadeInOutShaderFloat: the component whose MaxFloat (the
// highest value it fades a shader float to) IceOffsetBehaviour sets.
using UnityEngine;

public class FadeInOutShaderFloat : MonoBehaviour
{
    public float MaxFloat;
}

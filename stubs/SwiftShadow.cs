// Stand-in for the asset store's SwiftShadow (a blob shadow render effect): holds its light source, draws nothing.
using UnityEngine;

public class SwiftShadow : MonoBehaviour
{
	public Transform LightSourceObject;
}

using UnityEngine;

public class GradientBackground : MonoBehaviour
{
}

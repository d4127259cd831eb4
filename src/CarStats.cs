using UnityEngine;

/// <summary>
/// Marks the garage's car stats display; MenuLogic keeps a reference to it. The dials inside it do
/// the work (see DialFill).
/// </summary>
public class CarStats : MonoBehaviour
{
}

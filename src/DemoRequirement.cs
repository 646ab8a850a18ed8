using UnityEngine;

/// <summary>
/// Marks what the demo does not offer; Requirement is the text shown instead.
/// </summary>
public class DemoRequirement : MonoBehaviour
{
    public string Requirement;
}

/*
 * Moves an object to a position and angle, and gives a one-second cooldown after each move that
 * Ready reports.
 */
using UnityEngine;

public class Teleportable : MonoBehaviour
{
    private Timer teleportCooldown;

    /// <summary>
    /// Ready becomes true once the one-second timer completes.
    /// </summary>
    public bool Ready { get { return teleportCooldown.Complete(); } }

    private void Awake()
    {
        teleportCooldown = new Timer(1f);
        teleportCooldown.Start();
    }
    public void Teleport(Vector3 position, Vector3 eulerAngles)
    {
        // Lifts the target by the character skin offset.
        transform.position = position + new Vector3(0, Constants.CHARACTER_SKIN_OFFSET, 0);
        transform.eulerAngles = eulerAngles;
        teleportCooldown.Reset();
    }
}

/*
 * hide does nothing when the object is inactive; otherwise it starts its Fade out and calls
 * perform(0f, true) on both Pop fields.
 */
using UnityEngine;

public sealed class GameStatsMenu : MonoBehaviour
{
    [SerializeField]
    private Pop personPop;
    [SerializeField]
    private Pop timePop;

    public void hide()
    {
        if (!gameObject.activeSelf) return;

        GetComponent<Fade>().fadeOut();
        personPop.perform(0f, true);
        timePop.perform(0f, true);
    }
}

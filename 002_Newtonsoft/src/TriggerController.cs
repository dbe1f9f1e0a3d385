/*
 * Holds only an AIDifficulty integer, default 0, which can be set in the Inspector.
 */
using UnityEngine;

public class TriggerController : MonoBehaviour 
{
    public int AIDifficulty = 0;
}

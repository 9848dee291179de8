/*
 * Holds an integer score threshold attached to an object, such as a star.
 */
using UnityEngine;

public class ScoreRequired : MonoBehaviour
{
    public int score;
}

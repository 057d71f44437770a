/*
 * MonoBehaviour whose constructor, start hook and complete hook all have empty bodies.
 */
using UnityEngine;

public class GameFlash : MonoBehaviour
{
    public GameFlash()
    {

    }

    public void GameFlashStart()
    {

    }

    public void GameFlashComplete()
    {

    }
}

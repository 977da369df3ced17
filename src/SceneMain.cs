/*
 * Registers this component with UIManager as the Game scene on start.
 */
using UnityEngine;

public class SceneMain : MonoBehaviour
{
    void Start()
    {
        UIManager.SetScene(SceneType.Game, this);
    }
}

/*
 * Loads the scene at build index 1 when the left mouse button is released.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
            SceneManager.LoadScene(1);
    }
}

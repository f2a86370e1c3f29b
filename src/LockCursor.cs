/*
 * Keeps the cursor confined to the window in fullscreen and free in windowed mode, and lets
 * CapsLock switch between the two. A coroutine started in Awake runs until OnDestroy stops it.
 * Every five seconds, while the game is fullscreen and the cursor is confined, it frees the cursor
 * for a single frame and then confines it again.
 */
using System.Collections;
using UnityEngine;
 
public class LockCursor : MonoBehaviour
{
    
    private bool forceLock = false;
 
    void Awake()
    {
        if (Screen.fullScreen)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
        StartCoroutine(HoldLock());
    }
 
    void OnDestroy()
    {
        CancelInvoke();
        StopAllCoroutines();
    }
    
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.CapsLock))
        {
            // Only None and Confined are swapped; any other lock mode is left as it is.
            if(Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Confined;
            }
            else if(Cursor.lockState == CursorLockMode.Confined)
            {
                Cursor.lockState = CursorLockMode.None;
            }
            forceLock = true;
        }
    }
 
    IEnumerator HoldLock()
    {
        while(true)
        {
            if(Screen.fullScreen && Cursor.lockState == CursorLockMode.Confined)
            {
                Cursor.lockState = CursorLockMode.None;
                yield return null;
                Cursor.lockState = CursorLockMode.Confined;
            }
            yield return new WaitForSeconds(5.0f);
        }
    }
}

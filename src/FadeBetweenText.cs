/*
 * Shows queued strings in a Text with an animator "FadeIn" trigger, up to three lines at a time
 * joined by CRLF. Update takes the next batch only while doneAnimating is true. SetText clears
 * that flag, and ResetAnimation must be invoked after each fade to release the next batch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadeBetweenText : MonoBehaviour
{
    public Text myText;
    public Animator myAnimator;
    private Queue<string> myTextQueue = new Queue<string>();
    private bool doneAnimating = true;



    // Update is called once per frame
    void Update()
    {
        if (doneAnimating)
        {
            if (myTextQueue.Count > 0)
            {
                string text = myTextQueue.Dequeue();
                if(myTextQueue.Count > 0)
                {
                    text = text + "\r\n" + myTextQueue.Dequeue();
                }
                if (myTextQueue.Count > 0)
                {
                    text = text + "\r\n" + myTextQueue.Dequeue();
                }
                SetText(text);
                
            }
        }
            
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    void ResetAnimation()
    {
        doneAnimating = true;
    }

    /// <summary>
    /// Items are appended after any already queued. The caller's queue is only iterated, not
    /// emptied.
    /// </summary>
    public void SetTextQueue(Queue<string> textQ)
    {
        foreach (var s in textQ)
        {
            myTextQueue.Enqueue(s);
        }
    }

    public void SetText(string text)
    {
        if (myText != null)
        {
            myText.text = text;
            // Without an animator, doneAnimating stays true, so the next batch replaces this text
            // on the following frame.
            if (myAnimator != null)
            {
                doneAnimating = false;
                myAnimator.SetTrigger("FadeIn");
            }
        }
    }
}

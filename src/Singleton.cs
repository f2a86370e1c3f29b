/*
 * On Awake, destroys its own object if the name looks like a numbered copy or clone, such as
 * "Music (1)" or "Music(Clone)", or if another Singleton on a different object has the same name.
 */
using UnityEngine;

public class Singleton : MonoBehaviour {
    private void Awake() {
        string key = gameObject.name;
        bool match = System.Text.RegularExpressions.Regex.Matches(key, @"[a-zA-Z _0-9]+\([0-9]*(Clone)?\)").Count > 0;
        if (match) {
            Destroy(gameObject);
        }

        Singleton[] objs = FindObjectsOfType<Singleton>();
        foreach (Singleton s in objs) {
            if (s.name.Equals(key) && gameObject != s.gameObject) {
                Destroy(gameObject);
            }
        }
    }
}

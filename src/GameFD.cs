/*
 * Holds two marker components. FD_Mark records that it was clicked, then shows its sprite and
 * starts its scale tween. FD_TotalMark holds a mark count that defaults to 5.
 */
using UnityEngine;

public class FD_Mark : MonoBehaviour {
    public int id;
    public bool isClick;
    
    void Start () {
    }
    
    void Update () {
    
    }

    public void click() {
        isClick = true;
        UISprite sprite = gameObject.GetComponent<UISprite>();
        sprite.enabled = true;
        TweenScale tween = gameObject.GetComponent<TweenScale>();
        tween.enabled = true;
    }
}

public class FD_TotalMark: MonoBehaviour {
    public int totalMark = 5;

    void Start () {
    }
    
    void Update () {
    
    }
}

/*
 * Moves a ball sprite along local y and retires it at one of two bounds. Activate sets wave-scaled
 * timing and enables motion; Update then eases y toward 700 until it passes 370, or, after Catched
 * sets isCatch, toward -200 until y reaches 0. Retiring reports the ball to GameFootball and parks
 * it at a fixed position, leaving the object alive.
 */
using UnityEngine;

public class FB_Ball : MonoBehaviour {

    private float forwardTime = 1.3f;
    private float curPosY;

    private float posX;
    private float posZ;

    private bool isCatch;
    private GameFootball gameFootball;
    private int currentWave;
    private bool isActive;

    private float speed = 300f;

    private UISprite spBall;

    public bool IsCatch {
        get { return isCatch; }
        set { isCatch = value; }
    }

    public void Activate(GameFootball _gameFootball, int _currentWave) {
        gameFootball = _gameFootball;
        currentWave = _currentWave;
        curPosY = transform.localPosition.y;
        // Smoothing time shrinks by 12% per wave, so later balls rise faster: wave 0 gives 1.3 s,
        // and wave 2 gives 1.3 × 0.7744 ≈ 1.007 s.
        forwardTime = 1.3f * Mathf.Pow(0.88f, currentWave);
        if (forwardTime < 0.01f) {
            forwardTime = 0.01f;
        }
        posX = transform.localPosition.x;
        posZ = transform.localPosition.z;
        // Restores full opacity, since BounceBack fades the sprite to zero alpha.
        if (spBall != null) {
            spBall.color = new Color(1, 1, 1, 1);
        }
        speed = 300f;
        isActive = true;
        isCatch = false;
    }

    void Start() {
        spBall = GetComponent<UISprite>();
    }

    void Update() {

        if (isActive) {
            if (isCatch) {
                curPosY = Mathf.SmoothDamp(transform.localPosition.y, -200, ref speed, 0.5f);
                if (curPosY > 0) {
                    transform.localPosition = new Vector3(posX, curPosY, posZ);
                } else {
                    DestroyMe();
                }
            } else {
                // The 700 target lies beyond the 370 cutoff, so the ball is still moving when
                // retired.
                curPosY = Mathf.SmoothDamp(transform.localPosition.y, 700, ref speed, forwardTime);
                if (curPosY < 370) {
                    transform.localPosition = new Vector3(posX, curPosY, posZ);
                } else {
                    DestroyMe();
                }
            }
        }
    }

    public void Catched() {
        isCatch = true;
        BounceBack();
    }

    /// <summary> moving back after being catched by the boy </summary>
    void BounceBack() {
        // speed is the SmoothDamp velocity, so a negative value starts the downward return at
        // once.
        speed = -700f;
        TweenAlpha.Begin(gameObject, 0.5f, 0f);
    }

    /// <summary> destory when moving onto the target spot </summary>
    void DestroyMe() {
        if (gameFootball != null) {
            gameFootball.RemoveBall(this);
        }
        isActive = false;
        transform.localPosition = new Vector3(-615f, 71f, 0f);
    }

    /// <summary>
    /// Parks the ball like DestroyMe but does not call RemoveBall.
    /// </summary>
    public void DestroyImmediately() {
        isActive = false;
        transform.localPosition = new Vector3(-615f, 71f, 0f);
    }
}

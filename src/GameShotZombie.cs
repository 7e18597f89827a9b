/*
 * Runs a timed zombie-shooting game: a column of zombies, each in one of three lanes, moves down
 * toward the player, and the lane buttons shoot only the front zombie. A correct lane kills it,
 * adds a hit, adds a new zombie at the top and slides the whole column down one row. A wrong lane
 * makes the zombie jump and blocks shooting for a quarter second. The 20-second countdown and the
 * hit count are stored multiplied by randomInt and divided back for display and scoring, and when
 * the time runs out the game ends and the background music is turned down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameShotZombie : GameBase
{
    public UILabel lblTime1;
    public UILabel lblTime2;


    public GameObject zombiePrefab;
    public GameObject zombieParent;
    public GameObject imgGate;

    public AudioClip audioShot;
    public AudioClip audioDead;
    public AudioClip audioJump;
    public AudioClip audioBGM;

    /// <summary>
    /// Zombies in column order; index 0 is the front one that Shot tests.
    /// </summary>
    private List<SZ_Zombie> zombies;

    /// <summary>
    /// X positions of the three lanes, indexed by the lane number stored in each zombie's PosX.
    /// </summary>
    private float[] posXArr = { -200f, 0f, 200f };
    private float zombieParentPosY;

    private float timeToPlay;
    private int hitCount;

    private bool canShot;
    private int[] shotZombieCounts;
    private float[] zombiePosYs;

    private AudioSource bgAudio2;
    private int randomInt;

    protected override void Start()
    {
        zombies = new List<SZ_Zombie>();
        zombiePosYs = new float[] { -200, -50, 100, 250, 400, 550 };

        base.Start();

        // Looks up a scene object named Audio to play the level's music; with no such object,
        // bgAudio2 stays null and the music changes are skipped.
        if (GameObject.Find("Audio"))
        {
            bgAudio2 = GameObject.Find("Audio").GetComponent<AudioSource>();

            bgAudio2.clip = audioBGM;
            if (audioUtil.isMusicOn && !bgAudio2.isPlaying)
            {
                bgAudio2.Play();
                bgAudio2.volume = 0.5f*audioUtil.musicVolume;
            }
        }
        if (gameUtil.IsIPadScreenRatio)
        {
            // Widens the gate sprite to 720 on iPad-ratio screens.
            imgGate.transform.localScale = new Vector3(720.0f, imgGate.transform.localScale.y, imgGate.transform.localScale.z);
        }

        RestartGame();
    }

    protected override void StartGame()
    {
        isPlaying = true;
        canShot = true;

        // Six zombies fill the column at y -200, -50, 100, 250, 400 and 550.
        AddZombie();
        AddZombie();
        AddZombie();
        AddZombie();
        AddZombie();
        AddZombie();
    }

    public override void RestartGame()
    {
        CleanGame();
        StopAllCoroutines();

        isPlaying = false;
        randomInt = UnityEngine.Random.Range(1,9999);    // for anti-cheat
        timeToPlay = 20*randomInt;
        
        UpdateTimer3( lblTime1, lblTime2, timeToPlay/randomInt );
        // The column's parent goes back to y 0, matching zombieParentPosY, which Kill lowers after
        // each kill.
        zombieParent.transform.localPosition = new Vector3(zombieParent.transform.localPosition.x,
            0, zombieParent.transform.localPosition.z);
        hitCount = 0*randomInt;
        lblTimer1.text = "000";
        zombieParentPosY = 0;
        shotZombieCounts = new int[5];

        base.RestartGame();
    }

    void Update()
    {
        if (isPlaying)
        {
            // Counts down scaled by randomInt; at or below zero the game ends and the label is
            // pinned to 0.
            this.timeToPlay -= Time.deltaTime*randomInt;

            if (this.timeToPlay <= 0*randomInt)
            {
                EndGame();
                if (bgAudio2 != null)
                {
                    bgAudio2.volume = 0.1f*audioUtil.musicVolume;
                }
                UpdateTimer3( lblTime1, lblTime2, 0f * randomInt);
            }
            else
            {
                UpdateTimer3(lblTime1, lblTime2, timeToPlay/randomInt);
            }
        }
    }

    /// <summary>
    /// The first zombie starts at zombiePosYs[0]; each later one goes 150 above the current last
    /// zombie in the parent's local space, so new zombies always join the top of the column. Depth
    /// is then reassigned so index 0 gets 15 and is drawn in front.
    /// </summary>
    void AddZombie()
    {
        GameObject zombieObj = (GameObject)Instantiate(zombiePrefab);
        zombieObj.transform.parent = zombieParent.transform;
        zombieObj.transform.localScale = new Vector3(163.0f, 219.0f, 1f);
        // Random position to spawn zombie
        int posXIndex = Random.Range(0, 3);
        float posY = 0f;
        if(zombies.Count == 0){
            posY = zombiePosYs[0];
        }else{
            posY = zombies[zombies.Count-1].transform.localPosition.y+150f;
        }
        zombieObj.transform.localPosition = new Vector3(posXArr[posXIndex],
            posY, 0);
        SZ_Zombie zombie = zombieObj.GetComponent<SZ_Zombie>();
        if (zombie != null)
        {
            zombie.PosX = posXIndex;
            // The type passed depends on the number of hits so far, starting at 4 with no hits.
            zombie.SetType(hitCount/randomInt + 4);
            zombies.Add(zombie);
        }
        for (int i = 0; i < zombies.Count; i++)
        {
            zombie = zombies[i];
            zombie.SetDepth(15 - i);
        }
    }

    protected override void EndGame(bool isTimesUp = true)
    {
        // Clearing isPlaying first stops Update's countdown and blocks further shots.
        isPlaying = false;
        base.EndGame(isTimesUp);
    }

    private void Shot(int position)
    {
        // Only the front zombie can be hit; canShot is false during the penalty after a wrong
        // lane.
        if (isPlaying && canShot && zombies != null && zombies.Count > 0)
        {
            SZ_Zombie zombie = zombies[0];
            if (zombie.Shotted(position))
            {
                Kill(zombie);
            }
            else
            {
                ShotWrong(zombie);
            }
        }
    }

    private void Kill(SZ_Zombie zombie)
    {
        audioUtil.PlaySoundEffect(audioShot);

        zombies.Remove(zombie);
        zombie.Dead(shotZombieCounts);
        audioUtil.PlaySoundEffect(audioDead);

        // Hits are stored scaled by randomInt; the label shows the real count as three digits,
        // e.g. 7 shows "007".
        hitCount += 1*randomInt;
        lblTimer1.text = string.Format("{0:D3}",hitCount/randomInt);

        AddZombie();

        // Moves the column down one row of 150 so the next zombie steps into the front spot, e.g.
        // three kills put the parent at y -450.
        zombieParentPosY -= 150f;
        Vector3 zombieParentPosition = zombieParent.transform.localPosition;
        zombieParentPosition.y = zombieParentPosY;
        TweenPosition.Begin(zombieParent, 0.07f, zombieParentPosition);
    }

    private void ShotWrong(SZ_Zombie zombie)
    {
        canShot = false;
        zombie.Jump();
        audioUtil.PlaySoundEffect(audioJump);

        StartCoroutine(ResetCanShot());
    }

    private IEnumerator ResetCanShot()
    {
        yield return new WaitForSeconds(0.25f);
        canShot = true;
    }

    void BtnShot1Clicked()
    {
        Shot(0);
    }
    void BtnShot2Clicked()
    {
        Shot(1);
    }
    void BtnShot3Clicked()
    {
        Shot(2);
    }

    protected override void SetScore()
    {
		gameUtil.gameScore = hitCount/randomInt;
        gameUtil.checkScoreHackForPoint( (int)gameUtil.gameScore, hitCount, randomInt ); 
    }

    public override void CleanGame()
    {
        if (zombies != null && zombies.Count > 0)
        {
            // Each pass destroys and removes the first zombie, and i-- undoes the loop's i++, so i
            // stays 0 while count falls; a list of 3 is emptied in three passes.
            for (int count = zombies.Count, i = 0; i < count; i++, count--)
            {
                zombies[i].DestroyImmediately();
                i--;
                zombies.RemoveAt(0);
            }
        }
    }

    public override void BtnReplayClicked()
    {
        // Replay is accepted only during play or while the out dialog is showing.
        if (isPlaying || dialogOut.gameObject.activeSelf)
        {
            base.BtnReplayClicked();
        }
    }
}

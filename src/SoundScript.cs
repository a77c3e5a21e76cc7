/*
 * Plays the game's sound effects from six AudioSources that Start adds to this object. While
 * panning is on, all six are panned every frame by the ball's horizontal position. PlayClip maps
 * each clip name to the index at which Start added its source, so Start must run before any
 * PlayClip call and the add order must match the switch. GameController turns panning on when a
 * game starts and off when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundScript : MonoBehaviour {

    //sound panning things for game objects
    public float gameWidth;
    public Transform ball;
    public bool gamePan; //determines whether or not to pan audio

    //game sounds
    private List<AudioSource> gameAudio;
    private AudioSource topWallBounceTrack;
    private AudioSource bottomWallBounceTrack;
    private AudioSource paddleBounceTrack;
    public AudioClip topWallBounce;
    public AudioClip bottomWallBounce;
    public AudioClip paddleBounce;

    private AudioSource boomTrack;
    public AudioClip boom;

    private AudioSource menuScrollTrack;
    private AudioSource menuSelectTrack;
    public AudioClip menuScroll;
    public AudioClip menuSelect;

    void Start()
    {
        // The add order below defines the indexes PlayClip uses: top wall 0, bottom wall 1, paddle
        // 2, boom 3, menu scroll 4, menu select 5.
        gameAudio = new List<AudioSource>();

        //add standard sound effects to the list
        topWallBounceTrack = gameObject.AddComponent<AudioSource>();
        topWallBounceTrack.clip = topWallBounce;
        gameAudio.Add(topWallBounceTrack);

        bottomWallBounceTrack = gameObject.AddComponent<AudioSource>();
        bottomWallBounceTrack.clip = bottomWallBounce;
        gameAudio.Add(bottomWallBounceTrack);

        paddleBounceTrack = gameObject.AddComponent<AudioSource>();
        paddleBounceTrack.clip = paddleBounce;
        gameAudio.Add(paddleBounceTrack);

        boomTrack = gameObject.AddComponent<AudioSource>();
        boomTrack.clip = boom;
        gameAudio.Add(boomTrack);

        menuScrollTrack = gameObject.AddComponent<AudioSource>();
        menuScrollTrack.clip = menuScroll;
        gameAudio.Add(menuScrollTrack);

        menuSelectTrack = gameObject.AddComponent<AudioSource>();
        menuSelectTrack.clip = menuSelect;
        gameAudio.Add(menuSelectTrack);
    }

    void Update()
    {
        SetPan();
    }

    void SetPan()
    {
        for (int i = 0; i < gameAudio.Count; i++)
        {
            if (gamePan)
            {
                // The pan is the ball's x divided by gameWidth: x = 4 with gameWidth 8 gives 0.5,
                // half right, and x = -8 gives -1, fully left.
                gameAudio[i].panStereo = (ball.position.x / gameWidth);
            }
            else
            {
                gameAudio[i].panStereo = 0;
            }
        }
    }

    public void StartGamePan()
    {
        gamePan = true;
    }

    public void EndGamePan()
    {
        gamePan = false;
    }

    public void PlayClip(string name)
    {
        // A name that matches no case leaves whichSource at 0, so the top wall sound plays.
        int whichSource = 0;
        switch (name)
        {
            case "topWall":
                whichSource = 0;
                break;
            case "bottomWall":
                whichSource = 1;
                break;
            case "paddle":
                whichSource = 2;
                break;
            case "boom":
                whichSource = 3;
                break;
            case "menuScroll":
                whichSource = 4;
                break;
            case "menuSelect":
                whichSource = 5;
                break;
        }
        gameAudio[whichSource].Play();
    }

}

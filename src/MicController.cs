/*
 * Records up to 20 seconds from the default microphone into the static
 * PlayerDataController.recordedClip, trims silence, and plays it back at pitch 1.7 while the tree
 * animates talking. Record leads to OnCheckMicrophone, which starts capture; StopRecording or
 * CancelRecording end it, and TogglePlayStop switches playback.
 * CoreGameMusic.TriggerVolumeTransition is called with true when recording or playback starts and
 * with false when it ends. Since the clip is static, Start can restore the play button in a later
 * scene.
 */
using UnityEngine;
using System.Collections;

public class MicController : MonoBehaviour
{
    private GameObject _vfxGO;
    private GameObject _micGO;
    public UISprite playBtn;
    public string spritePlay;
    public string spriteStop;
    public AudioSource _asource;
    private AudioClip recordedSound;
    public bool autoPlay;

    private TreeAnimationController tController;
    private PlayerDataController pManager;
    private Z3Manager m_Z3Manager;

    private bool playingRecordedSound;
    private GameObject _vfxTarget;

    #region Savwav events
    private void OnEnable()
    {
        // Subscribed only while enabled and removed on disable, so a disabled controller is not
        // called for saves.
        SavWav.onSaved += OnRecordingSaved;
    }

    private void OnDisable()
    {
        SavWav.onSaved -= OnRecordingSaved;
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // Start needs scene objects named PlayerDataManager, Tree and Z3Connector carrying these
        // components, or the lookups throw.
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
        m_Z3Manager = GameObject.Find("Z3Connector").GetComponent<Z3Manager>();

        AudioClip noiseSuppressionClip = Microphone.Start(null, false, 20, 96200);
        Microphone.End(null);

        // A clip left by an earlier recording re-enables playback with the same 1.7 pitch that
        // StopRecording uses.
        if (PlayerDataController.recordedClip != null)
        {
            playBtn.gameObject.SetActive(true);
            _asource.pitch = 1.7f;
            _asource.clip = PlayerDataController.recordedClip;
        }
        else
        {
            playBtn.gameObject.SetActive(false);
        }
    }

    
    //called by mic button instead of recording button
    public void Record(GameObject vfxTarget, GameObject micGO)
    {
        Debug.LogWarning("Record");
        // Calls made while a recording is running are ignored. The collider disabled just below is
        // re-enabled at the start of OnCheckMicrophone within the same call.
        if (!Microphone.IsRecording(null))
        {
            _vfxTarget = vfxTarget;
            _micGO = micGO;
            _micGO.GetComponent<Collider>().enabled = false;
                OnCheckMicrophone(true);
        }
    }

    /// <summary>
    /// Relies on _micGO and _vfxTarget having been set by Record.
    /// </summary>
    public void OnCheckMicrophone(bool isActive)
    {
        Debug.LogWarning("OnCheckMicrophone");
        _micGO.GetComponent<Collider>().enabled = true;
        
        if (isActive)
        {
            // Any earlier effect is removed first, so at most one microphone effect exists.
            if (_vfxGO)
            {
                Destroy(_vfxGO);
            }
            _vfxGO = NGUITools.AddChild(_vfxTarget, RoomController.FX_MicrophonePress);
            print("RECORDING");
            // Default device, no looping, a 20-second buffer at 96200 Hz; capture stops filling
            // once the buffer is full.
            PlayerDataController.recordedClip = Microphone.Start(null, false, 20, 96200);
            GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(true);

        }
        else
        {
            Debug.Log("FAIL! microphone is not active");
            GameObject.Find("PopupMessage").GetComponent<PopupController>().Show("Your tree cannot hear you!\nEnable the microphone in Settings > Privacy > Microphone.\n\nTree Story will restart if you do so.");

        }
    }

    public void CancelRecording()
    {
        // Runs when either a live recording or a leftover effect exists. The partial clip stays in
        // recordedClip untrimmed, and the play button is left as it was.
        if (Microphone.IsRecording(null) || _vfxGO != null)
        {
            Destroy(_vfxGO);
            print("CANCEL RECORDING");
            
            Microphone.End(null);
            GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(false);
            
        }
    }

    public void StopRecording()
    {
        
        if (Microphone.IsRecording(null) || _vfxGO != null)
        {
            Microphone.End(null);
            Destroy(_vfxGO);
            print("STOP RECORDING");

            GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(false);
        }

        // Runs even when nothing was recording, on whatever clip is stored; a null result hides
        // the play button.
        PlayerDataController.recordedClip = SavWav.TrimSilence(PlayerDataController.recordedClip, 0f);

        if (PlayerDataController.recordedClip != null)
        {
            playBtn.gameObject.SetActive(true);
            _asource.clip = PlayerDataController.recordedClip;
            _asource.pitch = 1.7f;
            PlayRecordedSound();
            ChallengeController cController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
            // The challenge check runs as a coroutine on this component, so it stops if this
            // object is disabled.
            StartCoroutine(cController.CheckMicChallenge());
        }
        else
        {
            playBtn.gameObject.SetActive(false);
        }
    }

    public void PlayRecordedSound()
    {
        playBtn.spriteName = spriteStop;
        // normalSprite is set as well, so the button's own state handling shows the same icon.
        playBtn.GetComponent<UIButton>().normalSprite = spriteStop;
        playingRecordedSound = true;
        GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(true);
        _asource.Play();

       StartCoroutine(CheckForEndOfPlayingSound());
    }

    /// <summary>
    /// Polls once per frame, calling Talk after each yield while audio plays. When playback is
    /// stopped manually, isPlaying turns false and this loop calls StopPlayingRecordedSound once
    /// more on its next frame.
    /// </summary>
    public IEnumerator CheckForEndOfPlayingSound()
    {
        while (_asource.isPlaying)
        {
            yield return null;
            tController.Talk();
        }
        StopPlayingRecordedSound();
    }

    public void StopPlayingRecordedSound()
    {
        tController.NoTalk();
        playBtn.spriteName = spritePlay;
        playBtn.GetComponent<UIButton>().normalSprite = spritePlay;
        playingRecordedSound = false;
        GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(false);
        _asource.Stop();
    }

    public void TogglePlayStop()
    {
        // Chooses by the flag rather than by the audio source's state.
        if(playingRecordedSound)
        {
            StopPlayingRecordedSound();
        } else
        {
            PlayRecordedSound();
        }
    }

    void OnInit(bool success, string error)
    {
        Debug.Log("Success : " + success);
        Debug.Log("Error : " + error);
    }

    /// <summary>
    /// Only a successful save is logged.
    /// </summary>
    void OnRecordingSaved(bool succ, string path)
    {
        if (succ)
        {
            Debug.Log("File Saved at : " + path);
        }
    }
}

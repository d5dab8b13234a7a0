/*
 * Runs a colour-tap puzzle in which each round lays out a grid of pooled tiles coloured from a
 * random subset of six seedling colours. Each change moves a tile to the next colour in that
 * subset. A board is solved when every tile shares one colour, which awards coins and time,
 * advances the progression and slides in a new board while the old one slides out. Counts per
 * colour, tiles per colour and the first-touch score list are rebuilt in StartRound and kept in
 * step by RecieveChange when a tile's colour changes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Width and height, in tiles, of one possible board; StartRound picks one at random each round.
/// </summary>
[Serializable]
public class BoardSize {
    public int width;
    public int height;
}

public class ColorTapController : MinigameControllerBase {
    /// <summary>
    /// Fifty tiles are created once and reused round-robin, and _poolIndex is the next tile to hand
    /// out.
    /// </summary>
    private int _poolSize = 50;
    private int _poolIndex = 50;

    /// <summary>
    /// Keys are indexes into _seedlingColors; _colorIndices holds the same indexes in their chosen
    /// order, which sets the tap cycle.
    /// </summary>
    private Dictionary<int, int> _countsByColor = new Dictionary<int, int>();
    private List<Color> _seedlingColors = new List<Color>();
    private List<int> _colorIndices = new List<int>();
    private List<TapColorChange> _givenPoints = new List<TapColorChange>();

    public BoardSize[] boardSizes;
    public ColorTapProgressionSetting[] progressions;
    public Vector3 spriteSize;
    public Vector3 padding;
    public Vector3 centerOffset;
    public string[] congratulationStrings;

    public TapColorChange prefabToUse;
    private List<TapColorChange> _tapPool;
    public FadeAndScale tapEffect;
    public AudioSource changeColor;
    public AudioSource levelComplete;

    public float timeUntilHint;
    public Vector3 hintMaxSize;

    private int _progressionIndex;
    private int _toNextLevel;
    private int _totalLings;
    private float _timeSinceStarted;
    private float _pulseTimeStart;

    private Dictionary<int, List<TapColorChange>> _tccByColor = new Dictionary<int, List<TapColorChange>>();
    private TapColorChange _toPulseOnHint;

    private GameObject _holder;
    private Vector3 _lastChangedPos = Vector3.zero;

    public GameObject tapVFX;

	// Use this for initialization
	protected override void Start () {
        base.Start();
        Application.targetFrameRate = 60;

        _seedlingColors.Add(ColorizeSeedling.Blue);
        _seedlingColors.Add(ColorizeSeedling.Green);
        _seedlingColors.Add(ColorizeSeedling.Orange);
        _seedlingColors.Add(ColorizeSeedling.Purple);
        _seedlingColors.Add(ColorizeSeedling.Red);
        _seedlingColors.Add(ColorizeSeedling.Yellow);

        _tapPool = new List<TapColorChange>();
        for (int i = 0; i < _poolSize; i++) {
            // Spawned far above the view and disabled until a round activates them.
            _tapPool.Add(Instantiate(prefabToUse, Vector3.up*2000f, Quaternion.identity) as TapColorChange);
        }
        foreach (TapColorChange tc in _tapPool) {
            tc.gameObject.SetActive(false);
        }
        _poolIndex = 0;

        _progressionIndex = 0;
        SetProgression();

        StartRound();
        _timeSinceStarted = 0f;
        // The hint goes to a tile of whichever of the first two colours is rarer, or to a colour on
        // the board if that one has no tile, which needs at least two colours in the round.
        int chooseColor = _countsByColor[_colorIndices[0]] < _countsByColor[_colorIndices[1]] ? _colorIndices[0] : _colorIndices[1];
        if (!_tccByColor.ContainsKey(chooseColor)) {
            foreach (int k in _tccByColor.Keys) {
                chooseColor = k;
                break;
            }
        }
        _toPulseOnHint = _tccByColor[chooseColor][UnityEngine.Random.Range(0, _tccByColor[chooseColor].Count)];
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
        if (IsPaused) {
            return;
        }

        if (GetTime() <= 0f) {
            GameOver();
            return;
	    }

        // The hint timer runs once from Start, and StartRound clears _toPulseOnHint without
        // setting it again, so only the first board can show a hint.
        if (_timeSinceStarted > timeUntilHint) {
            // turn on hint
            if (_toPulseOnHint != null) {
                _toPulseOnHint.GetComponent<SquashStretch>().enabled = false;
                // PingPong over 1 swings the scale from one to hintMaxSize and back every two
                // seconds, measured from when the hint started.
                float pingPong = Mathf.PingPong(Time.timeSinceLevelLoad - _pulseTimeStart, 1f);
                Vector3 to = Vector3.Lerp(Vector3.one, hintMaxSize, pingPong);
                _toPulseOnHint.transform.localScale = to;
            }
        }
        else {
            _timeSinceStarted += Time.deltaTime;
            if (_timeSinceStarted >= timeUntilHint) {
                _pulseTimeStart = Time.timeSinceLevelLoad;
            }
        }

        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
            // Point along the tap ray at a distance of minus the camera's z, where the tap effect
            // is spawned.
            Vector3 point = ray.GetPoint(-1f * Camera.main.transform.position.z);

            tapVFX.Spawn(point, Quaternion.identity);
        }
	}

    private void StartRound() {
        ColorTapProgressionSetting pSetting = progressions[_progressionIndex];
        int boardSizeIdx = UnityEngine.Random.Range(0, boardSizes.Length);
        BoardSize size = boardSizes[boardSizeIdx];

        StartRound(size.width, size.height, pSetting.numColors);
    }

    private void StartRound(int width, int height, int numColors) {

        if (_toPulseOnHint != null) {
            _toPulseOnHint.transform.localScale = Vector3.one;
            Destroy(_toPulseOnHint.GetComponent<SquashStretch>());
            _toPulseOnHint = null;
        }

        TweenPosition tp = null;
        if (_holder != null) {
            tp = _holder.AddComponent<TweenPosition>();

            // The old board slides right by twice the new board's width in sprites and returns its
            // tiles to the pool after the tween.
            tp.to = _holder.transform.position + Vector3.right * width * spriteSize.x * 2f;
            tp.from = _holder.transform.position;
            tp.delay = 0f;
            tp.duration = 0.5f;
            tp.method = UITweener.Method.EaseInOut;
            tp.PlayForward();
            StartCoroutine(DestroyInTime(_holder, 0.5f));
        }

        _totalLings = width * height;
        _countsByColor.Clear();
        _colorIndices.Clear();
        _givenPoints.Clear();
        
        // choose colors
        do {
            int idx = UnityEngine.Random.Range(0, _seedlingColors.Count);
            if (!_countsByColor.ContainsKey(idx)) {
                _countsByColor.Add(idx, 0);
                _colorIndices.Add(idx);
            }
        } while (_countsByColor.Keys.Count < numColors && _countsByColor.Keys.Count < _seedlingColors.Count);

        _holder = new GameObject();
        _holder.transform.parent = transform;

        _tccByColor.Clear();

        Vector3 start = Vector3.zero;
        for (int h = 0; h < height; h++) {
            for (int w = 0; w < width; w++) {
                TapColorChange tgo = _tapPool[_poolIndex];
                tgo.gameObject.SetActive(true);
                _poolIndex++;
                // Wraps at the pool size, so a board larger than the pool, or two boards that
                // together exceed it, hands out a tile already in use and reparents it.
                if (_poolIndex >= _tapPool.Count) {
                    _poolIndex = 0; 
                }

                tgo.transform.parent = _holder.transform;
                tgo.transform.position = start;
                int colorIdx = _colorIndices[UnityEngine.Random.Range(0, _colorIndices.Count)];

                // Redraws any colour that would give it every tile, so no board starts solved; the
                // draw on the line above is always replaced.
                do {
                    colorIdx = _colorIndices[UnityEngine.Random.Range(0, _colorIndices.Count)];
                } while (_countsByColor[colorIdx] == _totalLings - 1);
                
                _countsByColor[colorIdx]++;
                tgo.SetControllerAndOrder(this, _seedlingColors);
                tgo.SetIndex(colorIdx);
                tgo.gameObject.name += (h * width + w);

                if (!_tccByColor.ContainsKey(colorIdx)) {
                    _tccByColor.Add(colorIdx, new List<TapColorChange>());
                }

                _tccByColor[colorIdx].Add(tgo);


                start += Vector3.right * (spriteSize.x + padding.x);
            }

            start.Set(0f, start.y - (spriteSize.y + padding.y), 0f);
        }

        // Centres the grid on centerOffset by sprite size alone, without padding; e.g. width 3 and
        // sprite width 1 shift it left by 1.
        _holder.transform.position = centerOffset + Vector3.left * ((width - 1f) * spriteSize.x * 0.5f) +
            Vector3.up * ((height - 1f)  * spriteSize.y * 0.5f);

        tp = _holder.AddComponent<TweenPosition>();
        tp.to = _holder.transform.position;
        // The new board slides in from the left over the same half second.
        tp.from = _holder.transform.position + Vector3.left * width * spriteSize.x * 2f;
        tp.delay = 0f;
        tp.duration = 0.5f;
        tp.method = UITweener.Method.EaseInOut;
        tp.PlayForward();
    }

    public void RecieveChange(Color old, TapColorChange changer) {
        if (IsPaused) {
            return;
        }

        changeColor.Play();

        _lastChangedPos = changer.transform.position;

        if (_toPulseOnHint != null) {
            _toPulseOnHint.transform.localScale = Vector3.one;
            _toPulseOnHint.GetComponent<SquashStretch>().enabled = true;
        }

        int currentIdx = _seedlingColors.IndexOf(old);
        // Next colour in the chosen order, wrapping to the first; e.g. order [4, 1, 3] and old
        // colour 3 gives 4.
        int idxIdx = _colorIndices.IndexOf(currentIdx) + 1;
        if (idxIdx >= _colorIndices.Count) {
            idxIdx = _colorIndices[0];
        } else {
            idxIdx = _colorIndices[idxIdx];
        }

        _countsByColor[currentIdx]--;
        _countsByColor[idxIdx]++;
        changer.SetIndex(idxIdx);

        // Only the first change to each tile in a round scores a point.
        if (!_givenPoints.Contains(changer)) {
            _givenPoints.Add(changer);
            IncrementScore(1);
        }

        foreach (int k in _countsByColor.Keys) {
            // A colour holding every tile means the board is solved; the break stops the
            // enumeration after NewBoard has rebuilt the counts.
            if (_countsByColor[k] >= _totalLings) {
                NewBoard();
                ShowNotification(congratulationStrings[UnityEngine.Random.Range(0, congratulationStrings.Length)], changer.transform.position);
                break;
            }
        }
    }

    private void NewBoard() {
        levelComplete.Play();
        ColorTapProgressionSetting pSetting = progressions[_progressionIndex];
        ShowCoinNotification(_lastChangedPos, pSetting.coinsGiven);
        IncrementCoins(pSetting.coinsGiven, _lastChangedPos);
        AddTimer(pSetting.givenTime);

        _toNextLevel--;
        // The progression advances after numBoards solved boards and stops at the last setting,
        // which then repeats.
        if (_toNextLevel <= 0 && _progressionIndex != progressions.Length - 1) {
            _progressionIndex++; 
            SetProgression();
        }

        StartRound();
    }

    private void SetProgression() {
        _toNextLevel = progressions[_progressionIndex].numBoards;
    }

    private void GameOver() {
        TweenPosition tp = null;
        if (_holder != null) {
            tp = _holder.AddComponent<TweenPosition>();

            // On game over the board slides right by a fixed twelve sprite widths.
            tp.to = _holder.transform.position + Vector3.right * 6f * spriteSize.x * 2f;
            tp.from = _holder.transform.position;
            tp.delay = 0f;
            tp.duration = 0.5f;
            tp.method = UITweener.Method.EaseInOut;
            tp.PlayForward();
            StartCoroutine(DestroyInTime(_holder, 0.5f));
        }

        StopTimer();
        StartCoroutine(pManager.TakeScreenshot());
        StartCoroutine(MinigameComplete());
    }

    private IEnumerator DestroyInTime(GameObject gO, float time) {
        // Waits 1% longer than the half-second tween, then moves the tiles back under the
        // controller and disables them, so destroying the holder leaves them in the pool.
        yield return new WaitForSeconds(time * 1.01f);

        foreach (TapColorChange change in gO.GetComponentsInChildren(typeof(TapColorChange))) {
            change.transform.parent = transform;
            change.gameObject.SetActive(false);
        }

        Destroy(gO);
    }
}

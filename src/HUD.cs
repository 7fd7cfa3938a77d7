/*
 * Runs the in-game overlay: timer, level text, XP bar, two red flash sprites, buy buttons and the
 * per-player info rows. Player calls take a network id and map it through GetUpdateIdx to a
 * playersHudInfo slot, so the local player's row is always slot 0. HeadFlash and FrameFlash start
 * a fade that Update ramps up to a peak alpha and back to zero, then stops. SetTimer shows or
 * hides the timer by the sign of the time and rewrites the text only when the whole second
 * changes.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
  public SpriteText _time;
  public PackedSprite _timerBackground;
  public SpriteText _level;
  public PackedSprite _xpPercent;
  public PackedSprite _headRed;
  public PackedSprite _frameRed;

  public PackedSprite _energyFull;

  private Vector2 _xpSize;

  /// <summary>
  /// Two rows; slot 0 is the local player. Ids that GetUpdateIdx maps outside 0 and 1 index past
  /// the array and throw.
  /// </summary>
  public HUD_PLAYER_INFO[] playersHudInfo = new HUD_PLAYER_INFO[2];
  public GameObject[] _nidList = new GameObject[2];

  public GameObject _sc;
  public GameObject _hc;

  private Vector2 _tmpSize;
  
  private int _lastTime;

  private bool _headFlashFlag = false;
  private bool _frameFlashFlag = false;

  private float _headTimer = .2f;
  private float _frameTimer = .3f;

  private float _headSpeed;
  private float _frameSpeed;

  /// <summary>
  /// Peak alphas the flashes reach before fading back.
  /// </summary>
  private float _headAlpha = .3f;
  private float _frameAlpha = .4f;

  private void Awake() {
    // set to only display player 1
    playersHudInfo[0].RenderEnabled(true);

    // hide in-game hud timer
    SetTimer(-1);

    // Both flash sprites start fully transparent, so they are invisible until a flash runs.
    Color v = Color.white;
    v.a = 0;

    _headRed.Color = v;
    _frameRed.Color = v;

    // calc speed
    _headSpeed = _headAlpha / _headTimer;
    _frameSpeed = _headAlpha / _frameTimer;

    // record size
    _xpSize.x = _xpPercent.width;
    // The full XP bar size is captured once; SetXpPrecent scales from it, so it has to be read
    // before any resize.
    _xpSize.y = _xpPercent.height;
  }

  public void DisableBuyButton() {
    UIButton _scButton = _sc.GetComponentInChildren<UIButton>();
    if (_scButton != null) {
      _scButton.controlIsEnabled = false;
    }

    UIButton _hcButton = _hc.GetComponentInChildren<UIButton>();
    if (_hcButton != null) {
      _hcButton.controlIsEnabled = false;
    }

  }

  public void EnableBuyButton() {
    UIButton _scButton = _sc.GetComponentInChildren<UIButton>();
    if (_scButton != null) {
      _scButton.controlIsEnabled = true;
    }

    UIButton _hcButton = _hc.GetComponentInChildren<UIButton>();
    if (_hcButton != null) {
      _hcButton.controlIsEnabled = true;
    }
  }

  public void SetHudState(HudState hudState) {
    _sc.SetActiveRecursively(hudState._sc);
    _hc.SetActiveRecursively(hudState._hc);

    // In tutorial levels the home status bar's buy buttons are turned off; otherwise they are
    // turned back on.
    if (TutorialManager.Instance.IsTutorialLevel) {
      if (HomeStatesBarController.Instance != null) {
        HomeStatesBarController.Instance.DisableBuyButton();
      }
    } else {
      if (HomeStatesBarController.Instance != null) {
        HomeStatesBarController.Instance.EnableBuyButton();
      }
      
    }
  }

  public void HeadFlash(bool active) {
    // A call while a flash is already running is ignored, so the flash is not restarted.
    if (!_headFlashFlag) {
      _headFlashFlag = true;

      // set to invisible
      Color v = Color.white;
      v.a = 0;

      _headRed.Color = v;

      // reset speed
      _headSpeed = _headAlpha / _headTimer;
    }
  }

  public void FrameFlash(bool active) {
    if (!_frameFlashFlag) {
      _frameFlashFlag = true;

      // set to invisible
      Color v = Color.white;
      v.a = 0;

      _frameRed.Color = v;

      // reset speed
      _frameSpeed = _headAlpha / _frameTimer;
    }
  }

  public void Update() {
    if (_headFlashFlag) {
      Color v = _headRed.Color;
      // At 0.02 s per frame and speed 1.5, alpha grows by 0.03 each frame.
      v.a += Time.deltaTime * _headSpeed;

      // check alpha
      if (v.a > _headAlpha) {
        v.a = _headAlpha;
        // Past the peak, the alpha is clamped and the direction reverses so the sprite fades out.
        _headSpeed *= -1;
      }
      if (v.a < 0) {
        v.a = 0;
        // When the fade-out crosses zero, the flash ends and the next HeadFlash call can start a
        // new one.
        _headFlashFlag = false;
      }

      _headRed.Color = v;
    }

    if (_frameFlashFlag) {
      Color v = _frameRed.Color;
      v.a += Time.deltaTime * _frameSpeed;

      // check alpha
      if (v.a > _frameAlpha) {
        v.a = _frameAlpha;
        _frameSpeed *= -1;
      }
      if (v.a < 0) {
        v.a = 0;
        _frameFlashFlag = false;
      }

      _frameRed.Color = v;
    }
  }

  public void SetLevelText(string text) {
    _level.Text = text;
  }

  // (0 ~ 1) SpriteBar
  public void SetXpPrecent(float percent) {
     // update sprite length only
    _xpPercent.SetSize(_xpSize.x * percent, _xpSize.y);
  }

  public void SetTimer(float time) {
    // timer is not display
    if (_time.IsHidden()) {
      if (time > 0) {
        _time.Hide(false);
        _timerBackground.Hide(false);
      }
    } else {
      if (time < 0) {
        _time.Hide(true);
        _timerBackground.Hide(true);
      }
    }

    // The cast truncates, so 125.7 becomes 125 and shows as "2:05".
    int t = (int)time;

    // The label is rewritten only when the whole-second value changes, not every call.
    if (_lastTime != t) {
      _lastTime = t;

      int mm = t / 60;
      int ss = t % 60;

      _time.Text = mm.ToString() + ":" + ss.ToString("00");
    }
  }

  public void SetNickNameText(int nid, string nickName) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].SetNickNameText(nickName);
    playersHudInfo[id].RenderEnabled(true);
  }

  public void SetLevelText(int nid, int level) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].SetLevelText(level.ToString());
    playersHudInfo[id].RenderEnabled(true);
  }

  public void SetDetailInfo(int nid) {
    // compute update index
    int id = GetUpdateIdx(nid);

    // if client and need to set detail info
    if (nid != id) {
      // backup
      Vector3 pos = playersHudInfo[id]._nidText.transform.position;

      // move
      playersHudInfo[id]._nidText.transform.position =
        playersHudInfo[nid]._nidText.transform.position;

      // move
      playersHudInfo[nid]._nidText.transform.position = pos;
    }
  }

  public void changeHpValue(int nid, float toTarget) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].changeHpValue(toTarget);

    // check if player hp <= 0
    if (0 >= toTarget) {
      playersHudInfo[id].setDeadState(true);
    } else if (0 < toTarget) {
      playersHudInfo[id].setDeadState(false);
    }
  }


  public void setHpValue(int nid, float toTarget) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].setHpValue(toTarget);
  }

  public void changeEnergyValue(int nid, float toTarget) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].changeEnergyValue(toTarget);

    if (id == 0) {
      // The effect shows when a full target arrives while displayed energy is still under 0.99.
      // With target 1.0 and current 0.5 it shows; a later call with current 0.995 hides it.
      if (toTarget >= 1.0f && playersHudInfo[id].GetEnergyPercent() < 0.99f) {
        // show effect
        ManaFullHandle(true);
      } else {
        ManaFullHandle(false);
      }
    }
  }

  public void setEnergyValue(int nid, float toTarget) {
    int id = GetUpdateIdx(nid);
    playersHudInfo[id].setEnergyValue(toTarget);
  }

  /// <summary>
  /// With multiplayer on, id 0 maps to the local NID. An id equal to the local NID maps to 0, and
  /// any other id is used unchanged. With NID 1, id 0 goes to slot 1 and id 1 to slot 0.
  /// </summary>
  private int GetUpdateIdx(int nid) {
    int id = 0;
    if (NetworkManager.Instance.IsMultiplayerEnabled && nid == 0) {
      // called by server
      id = NetworkManager.Instance.NID;
    } else if (nid == NetworkManager.Instance.NID) {
      // called by client
      id = 0;
    } else {
      id = nid;
    }

    return id;
  }
  public void ManaFullHandle(bool isFull)
  {
    if (isFull) {
      _energyFull.Hide(false);
      // The animation starts only if it isn't already playing, so repeated calls don't restart it.
      if (!_energyFull.IsAnimating()) {
        _energyFull.PlayAnim(0);
      }
      
    } else {
      _energyFull.Hide(true);
      _energyFull.StopAnim();
    }
  }
}

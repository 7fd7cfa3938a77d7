/*
 * Runs one player's HUD row: HP and energy bars, a head icon with a death variant, the nickname
 * and the level. Each bar has an "Up" sprite and a "Center" sprite, each scaled from the width
 * recorded in Awake by a fraction from 0 to 1. The change calls set a target, and a drop snaps the
 * Up sprite at once. LateUpdate then eases the current value toward the target, resizing Center,
 * and on a rise Up follows current too. The set calls jump both values and both sprites at once.
 */
using UnityEngine;

public class HUD_PLAYER_INFO : MonoBehaviour {
  /**
   * This class saves detail variables for client HUD.
   * pUI Reference
   */
  public PackedSprite _hpBarCenter;
  public PackedSprite _hpBarUp;
  public PackedSprite _energyBarCenter;
  public PackedSprite _energyBarUp;
  public PackedSprite _headIcon;
  public PackedSprite _headIconDeath;

  public SpriteText _nickName;
  public SpriteText _level;
  public GameObject _nidText;

  // get sprite bar size after sprite created (dynamic variable)
  private Vector2 _hpBarCenterSize;
  private Vector2 _hpBarUpSize;
  private Vector2 _energyBarCenterSize;
  private Vector2 _energyBarUpSize;

  // 0 ~ 1.0f
  private float _hpCurrent;
  private float _hpTarget;
  private float _energyCurrent;
  private float _energyTarget;

  private Vector2 tmpSize;
  private Transform thisTransform;
  private GameObject thisObj;
  
  private ActionController _observer;
  public ActionController Observer {
    get { return _observer; }
    set { _observer = value; }
  }

  void Awake() {
    thisTransform = this.transform;
    thisObj = this.gameObject;

    // The HP center sprite is optional, and every use of it checks for it.
    if (_hpBarCenter) {
      _hpBarCenterSize.x = _hpBarCenter.width;
      _hpBarCenterSize.y = _hpBarCenter.height;
    }
    
    _hpBarUpSize.x = _hpBarUp.width;
    _hpBarUpSize.y = _hpBarUp.height;

    _energyBarCenterSize.x = _energyBarCenter.width;
    _energyBarCenterSize.y = _energyBarCenter.height;

    _energyBarUpSize.x = _energyBarUp.width;
    _energyBarUpSize.y = _energyBarUp.height;

    _nickName.Text = string.Empty;
    // The row starts hidden until a HUD setter calls RenderEnabled(true).
    RenderEnabled(false);
    setDeadState(false);
  }

  public void setDeadState(bool isPlayerDead) {
    if (isPlayerDead) {
      // The early returns make repeated calls with the same state do nothing.
      if (_headIconDeath.renderer.enabled) {
        return;
      }
      _headIconDeath.renderer.enabled = true;
      _headIcon.renderer.enabled = false;
    } else {
      if (!_headIconDeath.renderer.enabled) {
        return;
      }
      _headIconDeath.renderer.enabled = false;
      _headIcon.renderer.enabled = true;
    }
  }
  public void SetNickNameText(string nickName) {
    _nickName.Text =NetworkManager.Instance.GetPlayerNameFull(nickName); 
  }

  public void SetLevelText(string level) {
    _level.Text = level;
  }

  public void setNidText(string nid) {
    _nickName.Text = nid;
  }

  public void changeHpValue(float toTarget) {
    _hpTarget = keepInRange(toTarget);

    // On a drop, Up snaps to the new lower target while Center eases down in LateUpdate, leaving a
    // visible gap between them.
    if (toTarget < _hpCurrent) {
      ReCalHpUp();
    }

    // At 5% or less the easing is skipped: a target of 0.03 sets current and both sprites to 0.03
    // at once.
    if (_hpTarget <= 0.05) {
      _hpCurrent = _hpTarget;
      ReCalHpUp();
      ReCalHpCenter();
    }
  }
  public void setHpValue(float toTarget) {
    _hpCurrent = _hpTarget = keepInRange(toTarget);
    
    ReCalHpUp();
    ReCalHpCenter();
  }

  private void ReCalHpCenter() {
    if (_hpBarCenter) {
      tmpSize = _hpBarCenterSize;
      tmpSize.x *= (_hpCurrent);
      _hpBarCenter.SetSize(tmpSize.x, tmpSize.y);
    }
  }

  private void ReCalHpUp() {
    tmpSize = _hpBarUpSize;
    tmpSize.x *= (_hpTarget);
    _hpBarUp.SetSize(tmpSize.x, tmpSize.y);
  }

  public void changeEnergyValue(float toTarget) {
    _energyTarget = keepInRange(toTarget);
    // As with HP, only a drop snaps the energy Up sprite; a rise is left to LateUpdate.
    if (toTarget < _energyCurrent) {
      ReCalEnergyUp();
    }
  }

  public float GetEnergyPercent() {
    return _energyCurrent;
  }

  public void setEnergyValue(float toTarget) {
    _energyCurrent = _energyTarget = keepInRange(toTarget);
    ReCalEnergyUp();
    ReCalEnergyCenter();
  }

  private void ReCalEnergyCenter() {
    tmpSize = _energyBarCenterSize;
    tmpSize.x *= (_energyCurrent);
    _energyBarCenter.SetSize(tmpSize.x, tmpSize.y);
  }

  private void ReCalEnergyUp() {
    tmpSize = _energyBarUpSize;
    tmpSize.x *= (_energyTarget);
    _energyBarUp.SetSize(tmpSize.x, tmpSize.y);
  }

  // for move bar effect [direct affect with lateUpdate]
  public void LateUpdate() {
    if (Mathf.Abs(_hpCurrent - _hpTarget) > 0.001) {
      // The Lerp moves a share of deltaTime * 2 of the remaining gap each frame. At 60 fps, easing
      // from 1.0 to 0.5, the first frame lands near 0.983. The easing stops once within 0.001 of
      // the target.
      _hpCurrent = Mathf.Lerp(_hpCurrent, _hpTarget, Time.deltaTime * 2f);

      if (_hpBarCenter) {
        tmpSize = _hpBarCenterSize;
        tmpSize.x *= (_hpCurrent);
        _hpBarCenter.SetSize(tmpSize.x, tmpSize.y);
      }

      // When rising, Up tracks current so both sprites grow together.
      if (_hpTarget >= _hpCurrent) {
        tmpSize = _hpBarUpSize;
        tmpSize.x *= (_hpCurrent);
        _hpBarUp.SetSize(tmpSize.x, tmpSize.y);
      }
    }

    if (Mathf.Abs(_energyCurrent - _energyTarget) > 0.001)
    {
      _energyCurrent = Mathf.Lerp(_energyCurrent, _energyTarget, Time.deltaTime * 2f);

      tmpSize = _energyBarCenterSize;
      tmpSize.x *= (_energyCurrent);
      _energyBarCenter.SetSize(tmpSize.x, tmpSize.y);

      if (_energyTarget >= _energyCurrent) {
        tmpSize = _energyBarUpSize;
        tmpSize.x *= (_energyCurrent);
        _energyBarUp.SetSize(tmpSize.x, tmpSize.y);
      }
    }
  }

  /// <summary>
  /// Clamps to 0 to 1: -0.2 becomes 0 and 1.3 becomes 1.
  /// </summary>
  private float keepInRange(float toTarget) {
    if (toTarget <= 0f) {
      toTarget = 0f;
    }

    if (toTarget > 1.0f) {
      toTarget = 1.0f;
    }

    return toTarget;
  }

  public void RenderEnabled(bool isEnabled) {
    // With no nickname sprite assigned, the call changes nothing.
    if (!_nickName) {
      return;
    }

    thisObj.SetActiveRecursively(isEnabled);

    // energy bar always hide
    Transform t = thisTransform.FindChild("energyBar");
    if (t && t.gameObject) {
      t.gameObject.SetActiveRecursively(false);
    }

    // Nickname and id text are hidden in single player; if there is no NetworkManager instance,
    // the else branch shows the nickname.
    if (NetworkManager.Instance != null && !NetworkManager.Instance.IsMultiplayerEnabled) {
      _nickName.renderer.enabled = false;

      if (_nidText) {
        _nidText.SetActiveRecursively(false);
      }
    } else {
      _nickName.renderer.enabled = true;
    }
  }
}

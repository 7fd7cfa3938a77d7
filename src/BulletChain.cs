/*
 * Emitter bullet that travels by CharController along its facing at _finalSpeed. It fires copies
 * of its BulletInfo from its own position on the first frame and again whenever more than
 * _fireTimeIntervalMS milliseconds pass. It destroys itself after _lifTime seconds.
 */
using UnityEngine;

public class BulletChain : BulletBase
{
    #region Function

    CharController _charController;

    protected override void Awake()
    {
        base.Awake();

        _charController = CharController.GetInstance(thisObject);
        _charController.EnableCollision(false);

        _lifeTimeElapsed = 0;
        _timeElapsed = 0;
    }

    float _timeElapsed;
    float _lifeTimeElapsed;

    public int _fireTimeIntervalMS;

    BulletInfo _bulletInfo;

    public BulletInfo Bullet_Info
    {
        get { return _bulletInfo; }
        set { _bulletInfo = value; }
    }

    void Update()
    {
        UpdateLogic();

        _charController.Move(thisTransform.forward * _finalSpeed * Time.deltaTime);

        _timeElapsed += 1000 * Time.deltaTime;

        // Elapsed life is still zero only on the first Update, so one volley fires at launch.
        if (_lifeTimeElapsed == 0)
        {
            Fire(_owner, Bullet_Info);
        }

        if (_timeElapsed > _fireTimeIntervalMS)
        {
            Fire(_owner, Bullet_Info);
            _timeElapsed = 0;
        }

        _lifeTimeElapsed += Time.deltaTime;
        if (_lifeTimeElapsed > _lifTime)
        {
            GameObject.Destroy(thisObject);
        }
    }

    /// <summary>
    /// Unlike the base Fire, this sets only the facing; travel comes from the move in Update.
    /// </summary>
    public override void Fire(Vector3 direction)
    {
        if (_fireSound.Length > 0)
        {
            SoundManager.Instance.PlaySoundEffect(_fireSound, thisTransform.position);
        }

        ChangeState(EW_BULLET_STATE.INFIRE);

        thisTransform.forward = direction;
    }

    private void Fire(ActionController owner, BulletInfo bif)
    {
        Vector3 pos = thisTransform.position;

        Vector3 portPos = bif._firePort[0].position;

        // The first port is moved to the chain so FireBullet spawns here, then put back, because
        // the port belongs to the shared BulletInfo.
        bif._firePort[0].position = pos;

        BulletBase.FireBullet(_owner, Bullet_Info, null);

        bif._firePort[0].position = portPos;
    }
    #endregion
}

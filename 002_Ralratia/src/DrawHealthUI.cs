/*
 * A unit health bar that appears when the unit is selected or its health changes, and hides again
 * after a quiet period. Writing HealthPower sets the health bar's width at once, records the
 * signed change and starts or restarts a timer. Each unpaused frame, Update grows the whole bar in
 * and then shrinks a trailing damage bar down to the health bar. It also tints the health bar
 * briefly after a loss. Once the unit is neither selected nor modified, Update shrinks the bar out
 * and turns its renderers off. Awake must run before HealthPower is written, because it creates
 * the timer.
 */
using UnityEngine;

public class DrawHealthUI : MonoBehaviour
{
    /// <summary>
    /// These limits are compared with the timer's CurrentTime: after the first, the bar stops
    /// counting as modified; during the second, a loss tints the bar white.
    /// </summary>
    private const float HealthBarDisappearTime = 5.0f;
    private const float ImpactHealthBarTime = 0.2f;
    /// <summary>
    /// Both speeds are multiplied by Time.deltaTime. At 6, the bar grows from 0 to full in about a
    /// sixth of a second. At 0.3, a damage bar trailing from 1.0 down to 0.4 takes about two
    /// seconds to catch up.
    /// </summary>
    private const float _aniScaleSpeed = 6.0f;
    private const float _damageBarScaleSubtractSpeed = 0.3f;

    public GameObject HealthBar;
    public GameObject DamageBar;
    public GameObject Base;

    private float _healthPower; // 내부 연산용
    private float _maxHealthPower; // 내부 연산용
    private float _damage;
    private bool _selected;
    private bool _modified;
    private bool _enable;

    public Transform Trans
    {
        get;
        private set;
    }

    private float _aniScaleX;
    private float _healthBarScaleX;
    private float _damageBarScaleX;

    private Timer _modifyTimer;

    public float HealthPower
    {
        get
        {
            return _healthPower;
        }
        set
        {
            // The change is taken before clamping, so 80 written as 50 gives -30. A negative value
            // marks a loss for the flash in Update, and a heal gives a positive value.
            _damage = value - _healthPower;
            _healthPower = value;
            if (_healthPower < 0.0f)
            {
                _healthPower = 0.0f;
                _healthBarScaleX = 0.0f;
                _damageBarScaleX = 0.0f;
                DamageBar.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
                HealthBar.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            }
            else
            {
                if (_healthPower > _maxHealthPower)
                {
                    _healthPower = _maxHealthPower;
                }
                _healthBarScaleX = HpRatio;
                HealthBar.transform.localScale = new Vector3(_healthBarScaleX, 1.0f, 1.0f);

                // The damage bar is kept at least as wide as the health bar, so on a heal it jumps
                // up to match rather than trailing.
                if (_healthBarScaleX > _damageBarScaleX)
                {
                    _damageBarScaleX = _healthBarScaleX;
                }
            }

            // The first change starts the timer and each later change restarts it, so the
            // disappear time counts from the most recent change.
            if (!_modified)
            {
                _modified = true;
                _modifyTimer.Start();
            }
            else
            {
                _modifyTimer.Restart();
            }

            Enable = true;
        }
    }

    public float MaxHealthPower
    {
        get
        {
            return _maxHealthPower;
        }
        set
        {
            _maxHealthPower = value;
        }
    }

    public float HpRatio
    {
        get
        {
            return _healthPower / _maxHealthPower;
        }
    }

    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
            // Clearing the selection does not hide the bar here; Update shrinks it out once
            // _modified is also false.
            if (_selected)
            {
                Enable = true;
            }
        }
    }

    public bool Modity
    {
        get
        {
            return _modified;
        }
        set
        {
            _modified = value;
        }
    }

    public bool Enable
    {
        get
        {
            return _enable;
        }
        set
        {
            _enable = value;
            // Each renderer is written only when its state differs from the requested one.
            if (Base.renderer.enabled != _enable)
            {
                Base.renderer.enabled = _enable;
            }
            if (HealthBar.renderer.enabled != _enable)
            {
                HealthBar.renderer.enabled = _enable;
            }
            if (DamageBar.renderer.enabled != _enable)
            {
                DamageBar.renderer.enabled = _enable;
            }
        }
    }

    void Awake()
    {
        Trans = transform;
        _modifyTimer = new Timer();
    }

    // Use this for initialization
    void Start()
    {
        _selected = false;
        _modified = false;
        _damage = 0.0f;
        _aniScaleX = 0.0f;
        _healthBarScaleX = 1.0f;
        _damageBarScaleX = 1.0f;
    }
    
    // Update is called once per frame
    void Update()
    {
        // While paused, Update returns before anything runs, so the bar's animation and timeout
        // checks are frozen.
        if (GameManager.instance.GamePause)
        {
            return;
        }

        if (!HealthBar.active)
        {
            HealthBar.active = true;
        }
        if (!DamageBar.active)
        {
            DamageBar.active = true;
        }
        if (!Base.active)
        {
            Base.active = true;
        }

        float dir;
        // The bar's own x-scale takes the sign of the parent's scale, so a flipped parent and the
        // flipped child cancel and the bar keeps reading the same way.
        if (Trans.parent.transform.localScale.x < 0.0f)
        {
            dir = -1.0f;
        }
        else
        {
            dir = 1.0f;
        }

        if (_selected || _modified)
        {
            // While the bar is still growing, the timeout, the damage-bar shrink and the flash are
            // all held back until it reaches full size.
            if (_aniScaleX < 1.0f)
            {
                _aniScaleX = Mathf.Min(_aniScaleX + _aniScaleSpeed * Time.deltaTime, 1.0f);
            }
            else
            {
                if (_modified)
                {
                    // After the disappear time, _modified is cleared; unless the unit is selected,
                    // the next frames take the shrink-out branch.
                    if (_modifyTimer.CurrentTime > HealthBarDisappearTime)
                    {
                        _modified = false;
                        _modifyTimer.Stop();
                    }

                    if (_damageBarScaleX > _healthBarScaleX) // 피해를 입은 만큼 스케일 줄임
                    {
                        // At 60 frames per second, this step is about 0.3 × 0.0167 ≈ 0.005 of the
                        // bar's width per frame.
                        _damageBarScaleX -= _damageBarScaleSubtractSpeed * Time.deltaTime;
                        if (_damageBarScaleX <= _healthBarScaleX)
                        {
                            _damageBarScaleX = _healthBarScaleX;
                            // When health has reached zero and the damage bar has caught up, both
                            // flags are cleared, so the bar shrinks out even if the unit is still
                            // selected.
                            if (_damageBarScaleX == 0.0f) // 스케일 0 되면 다시 숨기기
                            {
                                _modified = false;
                                _selected = false;
                                _modifyTimer.Stop();
                            }
                        }
                        DamageBar.transform.localScale = new Vector3(_damageBarScaleX, 1.0f, 1.0f);
                    }

                    // Only the value written last decides; a negative value flashes the bar and a
                    // positive one does not.
                    if (_damage < 0.0f)
                    {
                        // For the first 0.2 of timer time the bar is tinted white. After that the
                        // grey tint comes back and _damage is zeroed, so the flash does not repeat
                        // until the next loss restarts the timer.
                        if (_modifyTimer.CurrentTime < ImpactHealthBarTime) // 데미지 입으면 히트 스프라이트로
                        {
                            HealthBar.renderer.material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
                        }
                        else
                        {
                            _damage = 0.0f;
                            HealthBar.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
                        }
                    }
                }
            }
        }
        else
        {
            // Shrinking out runs at the same speed as growing in, and the renderers are turned off
            // only when the scale reaches exactly 0.
            if (_aniScaleX > 0.0f)
            {
                _aniScaleX = Mathf.Max(_aniScaleX - _aniScaleSpeed * Time.deltaTime, 0.0f);
                if (_aniScaleX == 0.0f)
                {
                    Enable = false;
                }
            }
        }

        // The health width is written again every frame, which picks up a change to MaxHealthPower
        // without a HealthPower write. A zero ratio is skipped because the setter has already
        // written zero width.
        if (HpRatio > 0.0f)
        {
            HealthBar.transform.localScale = new Vector3(HpRatio, 1.0f, 1.0f);
        }
        Trans.localScale = new Vector3(_aniScaleX * dir, 1.0f, 1.0f);
    }
    
    /// <summary>
    /// Hides the bar immediately, with no shrink animation, and zeroes every scale.
    /// </summary>
    public void Close()
    {
        _selected = false;
        _modified = false;
        _damage = 0.0f;
        _aniScaleX = 0.0f;
        _healthBarScaleX = 0.0f;
        _damageBarScaleX = 0.0f;
        Trans.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        Enable = false;
    }

    /// <summary>
    /// The damage bar is set to 0 here, and the HealthPower write below then raises it to the full
    /// ratio through the setter's catch-up rule.
    /// </summary>
    public void Reset()
    {
        _selected = false;
        _modified = false;
        _damage = 0.0f;
        _aniScaleX = 0.0f;
        _healthBarScaleX = 1.0f;
        _damageBarScaleX = 0.0f;
        HealthPower = MaxHealthPower;
        Enable = false;
    }
}

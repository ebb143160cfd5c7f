/*
 * Keeps a health value and shows it as the horizontal scale of a bar object, so the bar narrows
 * from full width toward zero as health falls. MaxHealthPower has to be set before HealthPower,
 * because the setter's clamp and its ratio both read it. Reset refills health to the maximum
 * through the same setter.
 */
using UnityEngine;

public class DrawHealthIcon : MonoBehaviour {
    public GameObject HealthBar;
    public GameObject Base;

    private float _healthPower; // 내부 연산용
    private float _maxHealthPower; // 내부 연산용

    public Transform Trans
    {
        get;
        private set;
    }

    private float _healthBarScaleX;

    public float HealthPower
    {
        get
        {
            return _healthPower;
        }
        set
        {
            _healthPower = value;
            // A negative input is stored as 0, and the bar is collapsed to zero width.
            if (_healthPower < 0.0f)
            {
                _healthPower = 0.0f;
                _healthBarScaleX = 0.0f;
                HealthBar.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            }
            else
            {
                // Values above the maximum are cut down to it, so the scale never exceeds 1. For
                // example, 150 of 100 is stored as 100, and 30 of 120 gives a scale of 0.25.
                if (_healthPower > _maxHealthPower)
                {
                    _healthPower = _maxHealthPower;
                }
                _healthBarScaleX = HpRatio;
                HealthBar.transform.localScale = new Vector3(_healthBarScaleX, 1.0f, 1.0f);
            }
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

    void Awake()
    {
        Trans = transform;
    }

    // Use this for initialization
    void Start()
    {
        _healthBarScaleX = 1.0f;
    }

    public void Reset()
    {
        _healthBarScaleX = 1.0f;
        HealthPower = MaxHealthPower;
    }
}

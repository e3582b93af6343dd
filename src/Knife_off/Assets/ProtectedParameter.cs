/*
 * Stores an int alongside a salted control copy so that a change to the plain value can be noticed
 * and undone. The setter writes both, and the getter checks them through IsValid and rebuilds the
 * plain value from the control copy on a mismatch. The operators compare through Value, so they
 * repair too, while Equals and GetHashCode use the stored field directly.
 */
using System;
using UnityEngine;

public class ProtectedParameter
{
    private int _value;
    private int _valueControl;
    private readonly int _valueSalt;

    /// <summary>
    /// Зашифрованная переменная. Бережём монеты юзера от хакеров
    /// </summary>
    /// <param name="value"></param>
    public ProtectedParameter(int value = 0)
    {
        // Each instance draws its own salt from 1 to 99, because the int overload of Random.Range
        // excludes its upper bound.
        _valueSalt = UnityEngine.Random.Range(1, 100);
        Value = value;
    }

    /// <summary>
    /// Читаем/записываем значение
    /// </summary>
    public int Value
    {
        get
        {
            // With salt 37 and value 500 the control holds 537; if the field is altered to 9999,
            // the check fails, a warning is logged and 500 is restored.
            if (!IsValid)
                _value = _valueControl - _valueSalt;

            return _value;
        }
        set
        {
            _value = value;
            _valueControl = _value + _valueSalt;
        }
    }

    /// <summary>
    /// Вернёт true, если с переменной всё благополучно 
    /// </summary>
    public bool IsValid
    {
        get
        {
            var res = _value == (_valueControl - _valueSalt);

            // Reading IsValid alone logs the mismatch but does not repair it; only the Value
            // getter restores the field.
            if (!res) Debug.LogWarning("Param Cheat");

            return res;
        }
    }


    public override string ToString()
    {
        return Value.ToString();
    }

    #region переопределяем базовые функции

    public bool Equals(ProtectedParameter other)
    {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        return other._value == _value;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != typeof (ProtectedParameter)) return false;
        return Equals((ProtectedParameter) obj);
    }

    public override int GetHashCode()
    {
        return _value;
    }

    public static bool operator >(ProtectedParameter c1, ProtectedParameter c2)
    {
        return c1.Value > c2.Value;
    }

    public static bool operator <(ProtectedParameter c1, ProtectedParameter c2)
    {
        return c1.Value < c2.Value;
    }

    public static bool operator !=(ProtectedParameter c1, ProtectedParameter c2)
    {
        return !(c1.Value == c2.Value);
    }

    public static bool operator ==(ProtectedParameter c1, ProtectedParameter c2)
    {
        return c1.Value == c2.Value;
    }

    public static bool operator >(int c1, ProtectedParameter c2)
    {
        return c1 > c2.Value;
    }

    public static bool operator <(int c1, ProtectedParameter c2)
    {
        return c1 < c2.Value;
    }

    public static bool operator ==(int c1, ProtectedParameter c2)
    {
        return c1 == c2.Value;
    }

    public static bool operator !=(int c1, ProtectedParameter c2)
    {
        return !(c1 == c2.Value);
    }

    #endregion
}

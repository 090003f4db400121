/*
 * Holds action data in one of two modes, chosen by the constructor. The parameterless constructor
 * gives a keyed dictionary of named parameters. The value constructor gives a single value object
 * and sets HasValue. ActionTemplate reads HasValue to choose how the request is encoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Action数据模型
/// </summary>
public class ActionParam
{
    private Dictionary<string, object> _param;

    private object _value;

    public ActionParam()
    {
        // The keys ignore case, so "Name" and "name" refer to the same entry.
        _param = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// _param stays null here. The indexer then returns null, its setter is ignored, ToArray
    /// returns an empty array, and Foreach does nothing.
    /// </summary>
    public ActionParam(object value)
    {
        this._value = value;
        // SetValue does not touch this flag, so a keyed instance still reports false after
        // SetValue.
        HasValue = true;
    }

    public bool HasValue
    {
        private set;
        get;
    }

    public KeyValuePair<string, object>[] ToArray()
    {
        return _param != null ? _param.ToArray() : new KeyValuePair<string, object>[0];
    }

    /// <summary>
    /// 遍历
    /// </summary>
    /// <param name="func">返回false中断遍历</param>
    public void Foreach(Func<string, object, bool> func)
    {
        if (_param == null) return;
        foreach (var kv in _param)
        {
            if (!func(kv.Key, kv.Value)) break;
        }
    }

    /// <summary>
    /// 获取属性值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <returns></returns>
    public T Get<T>(string name)
    {
        // A missing key gives null, which throws when T is a value type.
        return (T)this[name];
    }

    public object this[string name]
    {
        get
        {
            return _param != null && _param.ContainsKey(name) ? _param[name] : null;
        }
        set
        {
            if (_param != null)
                _param[name] = value;
        }
    }

    /// <summary>
    /// 设置值类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="value"></param>
    public void SetValue<T>(T value)
        where T : new()
    {
        this._value = value;
    }

    /// <summary>
    /// 获取值类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetValue<T>()
        where T : new()
    {
        return (T)this._value;
    }

    /// <summary>
    /// 获取值 
    /// <remarks>ProtoBuf模式下值类型</remarks>
    /// </summary>
    /// <returns></returns>
    public object GetValue()
    {
        return _value;
    }
}

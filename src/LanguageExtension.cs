/*
 * Turns a LanguageType into display text by looking up its integer value.
 */
using UnityEngine;
using FennoDor;

public static class LanguageExtension 
{
    public static string ToLanguageValue(this LanguageType t)
    {
        return Singleton<BeanManager>.Instance.GetStringByLanguage((int)t);
    }
}

/*
 * Extension methods for enums: get a member's Description text, split a flags value into the
 * defined members whose bits it holds, and test whether a flags value holds a given member's bits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

// 拡張メソッドはstaticクラスに記述する
// クラス名は属するnamespaceのみに範囲を絞るためになるべく付ける
public static class EnumExtensions {
    /// <summary>
    /// enum値にセットしたDescription属性の表示名を
    /// 取得しstringとして外部関数に返す
    /// </summary>
    public static string ToDescription(this Enum val)
    {
        // Looks up the field named by the value's text and reads its own Description attributes,
        // not inherited ones.
        DescriptionAttribute[] attributes = (DescriptionAttribute[])val.GetType().GetField(val.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
        // Returns an empty string, not null, when no Description is set.
        return attributes.Length > 0 ? attributes[0].Description : string.Empty;
    }


    /// <summary>
    /// enumの値取得
    /// </summary>
    public static List<T> GetSelectedTypes<T>(this T enumTypes) where T : struct, IConvertible
    {
        if(typeof(T).IsEnum == false) { throw new System.ArgumentException("T must be an enumerated type"); }

        var selectedTypes = new List<T>();
        var types = (T[])Enum.GetValues(enumTypes.GetType());
        foreach (var type in types)
        {
            int enumType = Convert.ToInt32(type);
            int selectedEnum = Convert.ToInt32(enumTypes);
            // A member matches when all its bits are set: with A=1, B=2, C=4 and a value of 5, A
            // and C match; a zero member always matches.
            var isSelected = (selectedEnum & enumType) == enumType;
            if (isSelected)
            {
                selectedTypes.Add(type);
            }
        }
        return selectedTypes;
    }


    /// <summary>
    /// enumに含まれているかチェック
    /// </summary>
    public static bool HasFlag(this Enum variable, Enum value)
    {
        if (variable == null)
            return false;
        if (!Enum.IsDefined(variable.GetType(), value))
            throw new ArgumentException(string.Format(
                "Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.",
                value.GetType(), variable.GetType()));
        var num = Convert.ToInt32(value);
        return ((Convert.ToInt32(variable) & num) == num);
    }
}

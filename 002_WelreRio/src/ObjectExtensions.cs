using System;

namespace WelreRio
{
    /// <summary>
    /// Chaining helpers used with the null-conditional operator: Apply runs an action and passes the value on,
    /// Let maps the value, ValueIf keeps the value only when the condition holds (otherwise null).
    /// </summary>
    public static class ObjectExtensions
    {
        public static T Apply<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        public static TResult Let<T, TResult>(this T value, Func<T, TResult> func)
        {
            return func(value);
        }

        public static T ValueIf<T>(this T value, Func<T, bool> condition) where T : class
        {
            return condition(value) ? value : null;
        }
    }
}

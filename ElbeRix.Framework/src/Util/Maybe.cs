using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// A value that is there (some) or not (none).
    /// </summary>
    public interface IMaybe<out T>
    {
        bool IsSome { get; }
    }

    public sealed class Some<T> : IMaybe<T>
    {
        public Some(T value)
        {
            Value = value;
        }

        public T Value { get; }
        public bool IsSome => true;
        public override string ToString() => "Some(" + Value + ")";
    }

    public sealed class None<T> : IMaybe<T>
    {
        public bool IsSome => false;
        public override string ToString() => "None";
    }

    public static class Actually
    {
        public static IMaybe<T> Yes<T>(T value) => new Some<T>(value);

        public static IMaybe<T> No<T>() => new None<T>();

        /// <summary>
        /// Some when the value is not null, none otherwise.
        /// </summary>
        public static IMaybe<T> IfNotNull<T>(T value) where T : class => value == null ? No<T>() : Yes(value);
    }

    public static class MaybeExtensions
    {
        public static IMaybe<T> ToSome<T>(this T value) => new Some<T>(value);

        public static bool IsNone<T>(this IMaybe<T> maybe) => !maybe.IsSome;

        public static bool TryGetValue<T>(this IMaybe<T> maybe, out T value)
        {
            if (maybe is Some<T> some)
            {
                value = some.Value;
                return true;
            }
            value = default;
            return false;
        }

        public static IMaybe<TResult> Select<T, TResult>(this IMaybe<T> maybe, Func<T, TResult> selector)
            => maybe.TryGetValue(out var value) ? new Some<TResult>(selector(value)) : new None<TResult>();

        /// <summary>
        /// The value, or the fallback when there is none.
        /// </summary>
        public static T Otherwise<T>(this IMaybe<T> maybe, T fallback) => maybe.TryGetValue(out var value) ? value : fallback;

        /// <summary>
        /// The value, or the result of the fallback (called only when there is none).
        /// </summary>
        public static T Otherwise<T>(this IMaybe<T> maybe, Func<T> fallback) => maybe.TryGetValue(out var value) ? value : fallback();
    }

    public static class EnumerableExtensions
    {
        public static IMaybe<T> FirstOrNone<T>(this IEnumerable<T> source)
        {
            foreach (var item in source)
                return new Some<T>(item);
            return new None<T>();
        }

        public static IMaybe<T> FirstOrNone<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Where(predicate).FirstOrNone();

        public static void Each<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// The one value as a sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T value) => Monads.Yield(value);

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) => source.Each(action);

        public static void Each<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var index = 0;
            foreach (var item in source)
                action(item, index++);
        }
    }

    public interface IEither<out TLeft, out TRight>
    {
        TResult Match<TResult>(Func<TLeft, TResult> left, Func<TRight, TResult> right);
        void Switch(Action<TLeft> left, Action<TRight> right);
    }

    /// <summary>
    /// Holds either a left or a right value, never both.
    /// </summary>
    public class Either<TLeft, TRight> : IEither<TLeft, TRight>
    {
        private readonly bool _isLeft;
        private readonly TLeft _left;
        private readonly TRight _right;

        public Either(TLeft left)
        {
            _isLeft = true;
            _left = left;
        }

        public Either(TRight right)
        {
            _right = right;
        }

        public static implicit operator Either<TLeft, TRight>(TLeft left) => new Either<TLeft, TRight>(left);

        public static implicit operator Either<TLeft, TRight>(TRight right) => new Either<TLeft, TRight>(right);

        public TResult Match<TResult>(Func<TLeft, TResult> left, Func<TRight, TResult> right) => _isLeft ? left(_left) : right(_right);

        public void Switch(Action<TLeft> left, Action<TRight> right)
        {
            if (_isLeft)
                left(_left);
            else
                right(_right);
        }

        public IMaybe<TLeft> Left() => _isLeft ? new Some<TLeft>(_left) : new None<TLeft>();

        public IMaybe<TRight> Right() => _isLeft ? new None<TRight>() : new Some<TRight>(_right);
    }

    public static class Monads
    {
        /// <summary>
        /// The one value as a sequence.
        /// </summary>
        public static IEnumerable<T> Yield<T>(T value)
        {
            yield return value;
        }

        /// <summary>
        /// The evaluator's result, or the result type's default when the input is null.
        /// </summary>
        public static TResult With<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator) where TInput : class
            => input == null ? default : evaluator(input);

        /// <summary>
        /// The evaluator's result, or the failure value when the input is null.
        /// </summary>
        public static TResult Return<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator, TResult failureValue = default) where TInput : class
            => input == null ? failureValue : evaluator(input);

        /// <summary>
        /// The evaluator's result, or the failure value when the input is null or the evaluator throws.
        /// </summary>
        public static TResult Try<TInput, TResult>(this TInput input, Func<TInput, TResult> evaluator, TResult failureValue = default) where TInput : class
        {
            if (input == null)
                return failureValue;
            try
            {
                return evaluator(input);
            }
            catch (Exception)
            {
                return failureValue;
            }
        }
    }
}

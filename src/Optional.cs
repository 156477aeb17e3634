/*
 * Wraps a possibly null value so that work can be chained on it. map and flatMap run the function
 * only when the value is non-null; otherwise they return an Optional holding default(U). valueOr
 * and unwrap end a chain by giving a fallback or by throwing. Null.from builds the wrapper, and
 * Null.map applies the same null check to a bare value.
 */
using System;
using System.Linq;

[System.Serializable]
public class Optional<T> {
    public T value;

    public Optional(T value) {
        this.value = value;
    }

    public void ifsome(Action<T> func) {
        if (value != null)
            func(value);
    }

    public Optional<U> map<U>(Func<T, U> func) {
        if (value != null) {
            return new Optional<U>(func(value));
        } else {
            return new Optional<U>(default(U));
        }
    }

    public Optional<U> flatMap<U>(Func<T, Optional<U>> func) {
        if (value != null) {
            return func(value);
        } else {
            return new Optional<U>(default(U));
        }
    }

    public T unwrap() {
        if (value == null) {
            throw new System.Exception("Unwrapping an optional ಠ_ಠ");
        }
        return value;
    }

    public T valueOr(T another) {
        if (value == null) {
            return another;
        } else {
            return value;
        }
    }
}

public class Null {
    public static Optional<T> from<T>(T obj) {
        return new Optional<T>(obj);
    }

    public static U map<T, U>(T obj, Func<T, U> func) {
        if (obj == null) {
            return default(U);
        } else {
            return func(obj);
        }
    }
}

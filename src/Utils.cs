/*
 * minIndexWhere scans the sequence once and replaces the minimum only when isSmallerThan(current,
 * minimum) holds, so a strict comparison keeps the earliest tied index; clamp forwards to
 * Mathf.Clamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class Utils {

	public static int minIndexWhere<T>(this IEnumerable<T> list, Func<T, T, bool> isSmallerThan) {
		var en = list.GetEnumerator();

		en.MoveNext();
		var minimum = en.Current;
		int minIndex = 0;

		for (int index = 1; en.MoveNext(); index++) {
			if (isSmallerThan(en.Current, minimum)) {
				minimum = en.Current;
				minIndex = index;
			}
		}

		return minIndex;
	}

    public static int clamp(int value, int min, int max) {
        return Mathf.Clamp(value, min, max);
    }
}

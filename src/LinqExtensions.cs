/*
 * Picks the element with the smallest derived value from a sequence, optionally skipping elements
 * or values that fail a predicate. Nearest applies this to the Euclidean distance from a point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LINQExtensions
{
	public static T FirstByGeneratedValue<T, U>(this IEnumerable<T> list, Func<T, U> valueConverter, Comparison<U> valueComparer, Predicate<T> predicateElement = null, Predicate<U> predicateValue = null)
	{
		// The flag makes the first passing element the starting minimum, since default(U) is not a
		// usable starting value.
		bool first = true;
		T minElement = default(T);
		U minValue = default(U);
		foreach (var element in list)
		{
			if (predicateElement != null)
			{
				if (!predicateElement(element))
					continue;
			}

			U elementValue = valueConverter(element);

			if (predicateValue != null)
			{
				if (!predicateValue(elementValue))
					continue;
			}

			// The strict less-than keeps the earliest element on ties: values 3, 1, 1 return the
			// second element.
			if (first || valueComparer(elementValue, minValue) < 0)
			{
				first = false;
				minElement = element;
				minValue = elementValue;
			}
		}
		// An empty sequence, or one where nothing passes the predicates, returns default(T), which
		// is null for components.
		return minElement;
	}

	/// <param name="list">set of components</param>
	/// <param name="referencePoint">position to which euclidean distances are computed</param>
	/// <param name="predicateElement">additional filtration predicate like isActive predicate for instance</param>
	public static T Nearest<T>(this IEnumerable<T> list, Vector3 referencePoint, Predicate<T> predicateElement = null, Predicate<float> predicateValue = null) where T : Component
	{
		return LINQExtensions.FirstByGeneratedValue(
			list,
			component => Vector3.Distance(component.transform.position, referencePoint),
			(fA, fB) => fA.CompareTo(fB),
			predicateElement,
			predicateValue);
	}
}

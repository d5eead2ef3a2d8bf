/*
 * Adds a generic ToList extension that copies an ArrayList into a List<T>, casting each element to
 * T in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ArrayListExtensions

{
    public static List<T> ToList<T>(this ArrayList arrayList)
    {
        List<T> listOfT = new List<T>(arrayList.Count);
        foreach (T item in arrayList)
        {
            listOfT.Add(item);
        }
        return listOfT;
    }
}

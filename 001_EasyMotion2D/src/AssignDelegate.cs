/*
 * Declares a callback type that receives a Unity Object and a WrapAssignDelegate.
 */
using UnityEngine;

public delegate void AssignDelegate(Object assign, WrapAssignDelegate wd);

/*
 * Names the login view states, with invalid at 0 and add_auth_sys at 3.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
public enum ECurrView
{
    invalid,
    only_login,
    register_login,
    add_auth_sys
}

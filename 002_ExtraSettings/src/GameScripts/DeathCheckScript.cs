/*
 * Declares only the IntPtr constructor that Il2CppInterop-injected MonoBehaviours need.
 */
using System;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class DeathCheckScript : MonoBehaviour
{
    public DeathCheckScript(IntPtr value) : base(value)
    {

    }
}

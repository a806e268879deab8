/*
 * Declares no members, so attaching it adds no behaviour.
 */
using Il2CppInterop.Runtime.Attributes;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class DummyScript : MonoBehaviour
{
}

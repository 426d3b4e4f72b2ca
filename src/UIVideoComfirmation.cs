/*
 * A NewUIBase panel with no members of its own.
 */
using UnityEngine;

public class UIVideoComfirmation : NewUIBase
{
}

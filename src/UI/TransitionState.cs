using UnityEngine;

namespace UI
{
    /// <summary>
    /// None is the default value of this enum when unset.
    /// </summary>
    public enum TransitionState
    {
        None, 
        TransitionInLeft, 
        TransitionInRight, 
        TransitionOutLeft, 
        TransitionOutRight
    }
}

/*
 * From Awake, waits until the object's Animator reaches the state named by _endStateName, then
 * invokes OnAnimatorEnd if it has been set.
 */
using System;
using System.Collections;
using DRARITEC.Unity.Extensions;
using UnityEngine;

public class EndAnimationDetector : MonoBehaviour
{
    public Action OnAnimatorEnd;

    [SerializeField] private string _endStateName = "Exit";

    private void Awake()
    {
        var animator = GetComponent<Animator>();
        StartCoroutine(WaitUntilEnd(animator));
    }

    private IEnumerator WaitUntilEnd(Animator animator)
    {
        yield return animator.WaitUntilStateIsReached(_endStateName);
        if (OnAnimatorEnd != null)
            OnAnimatorEnd();
    }
}

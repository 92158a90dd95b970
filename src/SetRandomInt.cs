/*
 * Each time its animator state is entered, sets a named integer parameter to a random value, and
 * logs a warning instead if the range is empty or the name is blank.
 */
using UnityEngine;

public class SetRandomInt : StateMachineBehaviour
{
    [SerializeField] string ParametreName = "IdleIndex";
    [SerializeField] int _min;
    [SerializeField] int _max = 10;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_min >= _max) 
        {
            Debug.LogWarning("Min >= Max. Can't set random int");
            return;
        }
        if (string.IsNullOrEmpty(ParametreName))
        {
            Debug.LogWarning("ParametreName is null or empty");
            return;
        }
        // The upper bound is exclusive for ints, so min 0 and max 10 give a value from 0 to 9.
        animator.SetInteger(ParametreName, Random.Range(_min, _max));
    }
}

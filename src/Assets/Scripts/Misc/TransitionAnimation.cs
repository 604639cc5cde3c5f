using UnityEngine;
using DG.Tweening;
public class TEST : MonoBehaviour {

    public Transform[] cubes;
	// Use this for initialization
	void Start () {

        // Needs at least four cubes. Prepend makes cubes[2] run first, then cubes[0] with cubes[3]
        // starting 1 s later, then cubes[1].
        Sequence mySequence = DOTween.Sequence();
        //  Add a movement tween at the higher sequence level
        mySequence.Append(cubes[0].DOMoveX(2, 2f));
        mySequence.Join(cubes[3].DOMoveX(2, 2f).SetDelay(1f));
        // Then append another movement tween
        mySequence.Append(cubes[1].DOMoveX(2, 2f));
        // Then prepend a movement tween
        mySequence.Prepend(cubes[2].DOMoveX(2, 2f));
    }
}

/*
 * Holds the carousel's Animator and seat transforms, which CaruselController reads after each skin
 * change.
 */
using UnityEngine;
using Carusel;

public class CarouselHelper : MonoBehaviour
{
    public Animator _animator;
    public Transform[] customerPlace;
}

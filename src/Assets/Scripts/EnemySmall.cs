/*
 * Declares small enemy types that use the Enemy behaviour unchanged.
 */
using DG.Tweening;
using UnityEngine;

public class SmallQuadrangle : Enemy
{

}
public class SmallStar : Enemy
{

}
public class SmallTriangle : Enemy
{

}

/*
 * Declares an empty public class with no members, so nothing here runs.
 */
using UnityEngine;

public class IMapBtnHitStrategy
{
}

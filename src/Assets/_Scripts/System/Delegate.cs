/*
 * Declares shared delegate signatures: float mapping, boolean checks with or without a Transform,
 * coroutine factories, and producers of ActiveSkill, EnemyAttribute, FloorAttribute (from an int)
 * and EnemyTrait.
 */
using System.Collections;
using UnityEngine;

public delegate float FloatDelegateFloat(float a); 

public delegate ActiveSkill ActiveSkillDelegate();
public delegate bool    	BoolDelegateT(Transform t);
public delegate bool    	BoolDelegate();

public delegate IEnumerator     IEnumeratorDelegate ();

public delegate EnemyAttribute  EnemyAttributeDelegate ();
public delegate FloorAttribute  FloorAttributeDelegate (int arg);
public delegate EnemyTrait      EnemyTraitDelegate ();

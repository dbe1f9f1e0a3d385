/*
 * Base for states tied to a MonoBehaviour owner; each of the three update hooks does nothing
 * unless a subclass overrides it.
 */
using UnityEngine;
using DG.Tweening;

public abstract class AbstractGameObjectState : IGameObjectState
{
	protected MonoBehaviour parent;
	
	public AbstractGameObjectState(MonoBehaviour parent)
	{
		this.parent = parent;
	}
	
	public virtual void Update()
	{

	}
	
	public virtual void FixedUpdate()
	{

	}

	public virtual void LateUpdate()
	{
	}
}

/*
 * Cross-fades the Dog-animated object's clips between idle, bark and walk when PlayDogAnimation is
 * raised, either by the DogBobCollider under Model/Detectbob or by WorldState. Both events share
 * one handler, which looks the animation up again if the cached reference is null.
 */
using UnityEngine;
using System;

public class DogAnimation : Script
{
	private Animation cachedDogAni;
	float fadeLengthIdle = 0.1f;
	float fadeLengthBarking = 0.1f;
	float fadeLengthRunning = 0.1f;
	
	// Use this for initialization
	void Start()
	{
		cachedDogAni = GameObject.Find("Dog-animated").animation;
		
		DogBobCollider doggy = Transform.Find("Model").Find("Detectbob").GetComponent<DogBobCollider>();
		doggy.PlayDogAnimation += new EventHandler<PlayDogAnimationEventArgs>(AnimationEventHandler);
        WorldState.PlayDogAnimation += new EventHandler<PlayDogAnimationEventArgs>(AnimationEventHandler);
	}
    
	void OnDestroy()
	{
		// A fresh delegate for the same instance and method compares equal, so this removes the
		// earlier subscription and keeps the static event from calling a destroyed component.
		WorldState.PlayDogAnimation -= new EventHandler<PlayDogAnimationEventArgs>(AnimationEventHandler);
	}
    
	private void AnimationEventHandler(object src, PlayDogAnimationEventArgs paea)
	{
		switch(paea.AniToPlay)
		{
			case PlayDogAnimationEventArgs.AnimationType.Idle:
			{
				if(cachedDogAni == null)
				{
					cachedDogAni = GameObject.Find("Dog-animated").animation;
				}
				cachedDogAni.CrossFade("DogIdle", fadeLengthIdle);
				break;
			}
			
			case PlayDogAnimationEventArgs.AnimationType.Barking:
			{
				if(cachedDogAni == null)
				{
					cachedDogAni = GameObject.Find("Dog-animated").animation;
				}
				cachedDogAni.CrossFade("DogBark", fadeLengthBarking);
				break;
			}
			
			case PlayDogAnimationEventArgs.AnimationType.Running:
			{
				if(cachedDogAni == null)
				{
					cachedDogAni = GameObject.Find("Dog-animated").animation;
				}
				cachedDogAni.CrossFade("DogWalk", fadeLengthRunning);
				break;
			}
		}
	}
}

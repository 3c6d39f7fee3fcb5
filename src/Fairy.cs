/*
 * Moves a particle sprite along curved paths using a small state machine. Awake records the world
 * positions of the children of EnterRoot, IdleRoot and ExitRoot as waypoints. Enter, Idle, Exit
 * and GoTimer each pick a path and reset the segment index and timer. Update advances the timer;
 * each time it reaches OneTime, the sprite moves on to the next segment with a new random end
 * tangent, and positions are blended with a cubic Hermite curve. Entering hands over to idling,
 * and idling loops. Exiting and the timer move both end in WAIT, with emission off and the sprite
 * parked off-screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cynotor
{
public class Fairy : MonoBehaviour {

	private const float TIME_RATE = 2.0f;

	float OneTime = 1.0f;

	public float SpeedRate = 2.0f;
	
	/// <summary>
	/// Waypoints are kept in hierarchy order. Enter needs mEnterList to hold at least one entry.
	/// </summary>
	List< Vector3 > mEnterList = new List< Vector3 >();
	List< Vector3 > mIdleList = new List< Vector3 >();
	List< Vector3 > mExitList = new List< Vector3 >();

	Vector3 mExitStartPos = Vector3.zero;
	
	Vector3 mStartPos = Vector3.zero;
	Vector3 mGoalPos = Vector3.zero;

	/// <summary>
	/// Hermite tangents for the current segment. z is zeroed in Awake so the motion stays in the XY
	/// plane.
	/// </summary>
	Vector3 mStartVel = Vector3.one;
	Vector3 mGoalVel = Vector3.one;

	Vector3 mDeadPos = new Vector3(-3.0f,20.0f,0.0f);

	eFairy	mState = eFairy.WAIT;

	Transform	mFairy;
	ParticleSystem	mFailyParticle;
	ParticleSystem	mFailyChildParticle;

	float mCurrentTime;
	int mIndex;
	
	void Awake()
	{
		mStartVel.z = 0.0f;
		mGoalVel.z = 0.0f;

		mFailyParticle = transform.FindChild("Fairy").GetComponent<ParticleSystem>();
		mFailyChildParticle = transform.FindChild("Fairy/SubEmitter").GetComponent<ParticleSystem>();


		GameObject EnterRoot = transform.FindChild("EnterRoot").gameObject;
		foreach( Transform child in EnterRoot.GetComponentsInChildren<Transform>() )
		{
			// GetComponentsInChildren also returns the root's own transform, so it is skipped.
			if(EnterRoot.transform == child)
			{
				continue;
			}
			mEnterList.Add(child.position);
		}


		GameObject IdleRoot = transform.FindChild("IdleRoot").gameObject;
		
		foreach( Transform child in IdleRoot.GetComponentsInChildren<Transform>() )
		{
			if(IdleRoot.transform == child)
			{
				continue;
			}
			mIdleList.Add(child.position);
		}

		GameObject ExitRoot = transform.FindChild("ExitRoot").gameObject;
		
		foreach( Transform child in ExitRoot.GetComponentsInChildren<Transform>() )
		{
			if(ExitRoot.transform == child)
			{
				continue;
			}
			mExitList.Add(child.position);
		}

		mFairy = transform.FindChild("Fairy").transform;
	
		mFairy.localPosition = mDeadPos;
	}

	void Update()
	{
		if(mState == eFairy.WAIT)
		{
			return;
		}

		if(mState != eFairy.ENTER)
		{
			mCurrentTime += Time.deltaTime * SpeedRate;
		}
		else
		{
			// Entering runs at twice the speed of the other states.
			mCurrentTime += Time.deltaTime * SpeedRate * TIME_RATE;
		}

		// A negative time set by Enter's delay holds the sprite still until the timer counts up
		// past zero.
		if(mCurrentTime < 0) 
		{
			return;
		}

		if(mCurrentTime >= OneTime)
		{
			// The old end tangent becomes the new start tangent, which keeps the velocity
			// continuous across segments. Each component of the new end tangent lies in [-5, 5].
			mStartVel = mGoalVel;

			float randomX = Random.Range(-1.0f,1.0f);
			float randomY = Random.Range(-1.0f,1.0f);

			mGoalVel = new Vector3(randomX * 5.0f,randomY * 5.0f,0.0f);

			mCurrentTime = 0.0f;
			mIndex ++;

		}


		Vector3 TargetPos = Vector3.zero;

		int p0Index = mIndex;
		int p1Index = mIndex + 1;

		switch(mState)
		{
			case eFairy.WAIT:
			break;
			
			case eFairy.ENTER:
			//最後の位置にいたら待機モードへ
			if(mEnterList.Count <= p1Index)
			{
				// Past the last waypoint, the sprite snaps to it and switches to idling.
				TargetPos = mEnterList[mEnterList.Count-1];
				Idle();
			}
			else
			{
				if(p1Index >= mEnterList.Count )
				{
					p1Index = 0;
				}

				TargetPos = Hermite(mEnterList[p0Index],mEnterList[p1Index],mStartVel,mGoalVel,mCurrentTime);
			}
			
			mFairy.localPosition = TargetPos;
			break;

			case eFairy.IDLE:
			//最後の位置にいたら戻す
			if(mIdleList.Count < p1Index)
			{
				// When p1Index equals Count, the branch below wraps the last segment back to
				// waypoint 0. Only one index later does this reset restart the loop.
				TargetPos = mIdleList[0];
				Idle();
			}
			else
			{
				if(p1Index >= mIdleList.Count )
				{
					p1Index = 0;
				}
				
				TargetPos = Hermite(mIdleList[p0Index],mIdleList[p1Index],mStartVel,mGoalVel,mCurrentTime);
			}
			
			mFairy.localPosition = TargetPos;
			break;

			case eFairy.EXIT:
			//最後の位置にいたら非表示
			if(mExitList.Count <= p1Index)
			{
				mFailyParticle.enableEmission = false;
				mFailyChildParticle.enableEmission = false;
				mState = eFairy.WAIT;
				mFairy.position =  mDeadPos;

			}
			else
			{
				if(p1Index >= mExitList.Count )
				{
					p1Index = 0;
				}

				// Exit waypoints are offsets added to where the sprite stood when Exit was called.
				TargetPos = Hermite(mExitStartPos + mExitList[p0Index],mExitStartPos +mExitList[p1Index],mStartVel,mGoalVel,mCurrentTime);
			
				mFairy.localPosition = TargetPos;
			}
			break;

			case eFairy.TIMER:

			//時間終了のカエシに使ってるだけ
			if(mIndex > 0)
			{
				// After one segment (mIndex > 0), the timer move is over.
				mFailyParticle.enableEmission = false;
				mFailyChildParticle.enableEmission = false;

				mFairy.position =  mDeadPos;
				mState = eFairy.WAIT;
			}
			else
			{
				TargetPos = Hermite(mStartPos,mGoalPos,mStartVel,mGoalVel,mCurrentTime);

				mFairy.localPosition = TargetPos;
			}
			break;

			default:
				Debug.LogError("State err");
			break;
		}
	}

	Vector3 CatmullRom( Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t )
	{
		Vector3 m0 = 0.5f * ( p2 - p0 );
		Vector3 m1 = 0.5f * ( p3 - p1 );
		return ( 2 * p1 - 2 * p2 + m0 + m1 ) * t * t * t
			+ ( -3 * p1 + 3 * p2 - 2 * m0 - m1 ) * t * t
				+ m0 * t + p1;
	}

	public Vector3 Hermite (Vector3 p0, Vector3 p1, Vector3 v0, Vector3 v1, float t)
	{
		// Cubic Hermite curve: t = 0 gives p0 and t = 1 gives p1, with v0 and v1 as the tangents
		// at each end.
		return (p0 * 2 + p1 * -2 + v0 + v1) * (t * t * t)
				+ (p0 * -3 + p1 * 3 + v0 * -2 - v1) * (t * t)
				+ v0 * t
				+ p0;
	}

	public void Enter(float delay = 0)
	{
		mFairy.localPosition = mEnterList[0];
		mState = eFairy.ENTER;
		mIndex = 0;
		// Entry time runs at SpeedRate × 2, so the real wait is delay / (2 × SpeedRate). For
		// example, delay 1 with SpeedRate 2 waits 0.25 s.
		mCurrentTime = -delay;
		mFailyParticle.enableEmission = true;
		mFailyChildParticle.enableEmission = true;
	}

	public void Exit()
	{
		// Captured so the exit path starts from the sprite's current position.
		mExitStartPos = mFairy.localPosition;
		mState = eFairy.EXIT;
		mIndex = 0;
		mCurrentTime = 0.0f;
	}

	public void Explode()
	{
		GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("cynotor/Prefabs/Particle/FairyDeadParticle"),mFairy.localPosition,Quaternion.identity);
		Destroy(effect,2.0f);
		mFailyParticle.enableEmission = false;
		mFailyChildParticle.enableEmission = false;
		mState = eFairy.WAIT;
		mIndex = 0;
		mCurrentTime = 0.0f;
		mFairy.position = mDeadPos;
	}

	public void GoTimer(Vector3 pos)
	{
		mStartPos = mFairy.localPosition;
		mGoalPos = pos;
		mState = eFairy.TIMER;
		mIndex = 0;
		mCurrentTime = 0.0f;
	}

	public void Idle()
	{
		mState = eFairy.IDLE;
		mIndex = 0;
		mCurrentTime = 0.0f;
	}

	public bool IsActive()
	{
		if( mState == eFairy.WAIT)
		{
			return false;
		}
		return true;
	}

	public void SetColor(Color color)
	{
		mFailyParticle.startColor = color;
		mFailyChildParticle.startColor = color;
	}

	private enum eFairy
	{
		WAIT,
		ENTER,
		IDLE,
		EXIT,
		TIMER,
		MAX
	};
}
}

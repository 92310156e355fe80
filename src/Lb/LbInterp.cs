/*
 * Moves a float, vector or rotation one step toward a target per call, using a mode chosen in Set.
 * The modes are a damped spring, a fixed speed, a fixed remaining time, or a fixed fraction of the
 * gap. Each As method takes the current value, the desired value and the time step, and writes the
 * next value. It returns true while still short of the target, and false once it hands back the
 * target itself. The spring velocity and the time countdown carry over between calls on one
 * instance; Reset clears them.
 */
using UnityEngine;

public class LbInterp
{
	// To avoid: warning CS0414: The private field .. is assigned but its value is never used
	#pragma warning disable 0414

	public enum eType {
		kITInvalid = -1,
		kITNone = 0,
		kITSpring = 1,
		kITLinear = 2,
		kITTime = 3,
		kITScale = 4,
	}

	//////////////////////////////////////////
	// Attributes
	//////////////////////////////////////////
	public eType mInterpType;
	/// <summary>
	/// The distance at or below which the value snaps to the target. Set raises it to at least
	/// LbConfig.epsilon.
	/// </summary>
	public float mMinInterpDelta;

	float m_fSmoothTime;
	float m_fOmega;
	float m_fCurVelMag;
	Vector3 m_vecCurVel = new Vector3();
	float m_fSpeed;
	float m_fFrameDelta;
	float m_fTimeMax;
	float m_fTime;
	float m_fScale;

	/// <summary>
	/// Static scratch values shared by every instance. Each As call overwrites them before reading
	/// them.
	/// </summary>
	static float ms_fRemainingDelta;

	//////////////////////////////////////////
	// Construction
	//////////////////////////////////////////

	public LbInterp() {}

	public LbInterp( eType interpType, float interpolant=0.0f, float minInterpDelta=LbConfig.epsilon )
	{
		Set( interpType, interpolant, minInterpDelta );
	}

	//////////////////////////////////////////
	// Helpers
	//////////////////////////////////////////
	static Vector3 ms_vecRemainingDelta = new Vector3();
	static Vector3 ms_vecTemp = new Vector3();

	public void Reset()
	{
		m_vecCurVel = Vector3.zero;
		m_fCurVelMag = 0.0f;
		m_fTime = m_fTimeMax;
	}

	public void Set( eType interpType, float interpolant=0.0f, float minInterpDelta=LbConfig.epsilon )
	{
		// A zero interpolant turns interpolation off and returns before mMinInterpDelta or any
		// mode field is set.
		if( interpolant == 0.0f ) {
			mInterpType = eType.kITNone;
			return;
		}

		mMinInterpDelta = Mathf.Max( minInterpDelta, LbConfig.epsilon );
		mInterpType = interpType;

		switch( mInterpType )
		{
			// Omega is the inverse of half the smooth time: a smooth time of 0.5 seconds gives
			// omega 4.
			case eType.kITSpring: { m_fSmoothTime = interpolant;m_fOmega = 2.0f / m_fSmoothTime; break; }
			case eType.kITLinear: { m_fSpeed = interpolant; break; }
			case eType.kITTime: { m_fTime=m_fTimeMax=interpolant; break; }
			case eType.kITScale: { m_fScale = Mathf.Clamp( interpolant, 0.0f, 1.0f ); break; }
			default: break;
		}
	}

	// Interp functions
	public bool	AsAngle( float curAngle, float desiredAngle, float timeDelta, out float resultOut )
	{
		resultOut = desiredAngle;
		return( false );
	}
	
	public bool AsQuaternion( Quaternion qCurrent, Quaternion qDesired, float timeDelta, out Quaternion result )
	{
		////////
		// NOTE: Unity values close to 5 decimals (e-05) "... very small differences may occur because complex orientations are converted to 3D rotation axes internally..."

		if( mInterpType==eType.kITNone ) {
			result = qDesired;
			return( false );
		}

		switch( mInterpType )
		{																											     
			case eType.kITSpring:	{ result = qDesired;break;}
		    case eType.kITLinear: { result=Quaternion.Lerp( qCurrent,qDesired,m_fSpeed*timeDelta ); break; } 
			case eType.kITScale:	{ result=qDesired; break; }
	 		case eType.kITTime:
			{
				if( m_fTime <= timeDelta ) { result=qDesired;return( false ); }

				m_fScale = timeDelta/m_fTime;
				result = Quaternion.Lerp( qCurrent,qDesired,m_fScale );
				m_fTime -= timeDelta;
			} break; 
			default:{ result=qDesired; return( false ); }
		}

		// q and -q are the same rotation, hence the absolute dot product. Modes that returned
		// qDesired give a dot of 1, and so return false.
		return( 1.0f - Mathf.Abs( Quaternion.Dot(result, qDesired) ) > mMinInterpDelta );
	}

	public bool AsFloat( float fCurrent, float fDesired, float timeDelta, out float resultOut )
	{
		// hottween implementation is better than a third order polynomial for animation purposes

		float delta = LbUtil.ZEROCLAMP( fCurrent - fDesired );
		ms_fRemainingDelta = Mathf.Abs( delta );
		if( ms_fRemainingDelta <= mMinInterpDelta ) {
			resultOut = fDesired;
			return( false );
		}

		switch( mInterpType )
		{
			case eType.kITNone: { Reset(); resultOut=fDesired; return( false ); }
			case eType.kITSpring:
			{
				float x = m_fOmega * timeDelta;
				// A rational approximation of e^-x. At x = 0.4 the denominator is 1.49184, giving
				// a factor of about 0.670, which matches e^-0.4.
				float factor = 1.0f / ( 1.0f + x + 0.48f *x*x + 0.235f *x*x*x );
				// The velocity in m_fCurVelMag is updated alongside the result, so the next call
				// continues the same spring until Reset zeroes it.
				float accumTemp = ( m_fCurVelMag + m_fOmega * delta ) * timeDelta;
				m_fCurVelMag = (m_fCurVelMag - m_fOmega * accumTemp) * factor;
				resultOut = fDesired + (delta + accumTemp) * factor;
				break;
			}
			case eType.kITLinear:
			{
				m_fFrameDelta = m_fSpeed * timeDelta;
				if( ms_fRemainingDelta <=  m_fFrameDelta ) { resultOut=fDesired; return( false ); }
				// delta is current minus desired, so a negative delta means the target lies above.
				// With speed 2 and a step of 0.1, the value moves 0.2 per call and snaps once 0.2
				// or less remains.
				if( delta < 0.0f ) { resultOut = fCurrent + m_fFrameDelta; }
				else { resultOut = fCurrent - m_fFrameDelta; }
				break;
			}
			// Closes a fixed share of the gap per call: scale 0.5 from 8 toward 0 gives 4, then 2,
			// and so on, stopping only once the gap is under mMinInterpDelta.
			case eType.kITScale: { resultOut=fCurrent-delta*m_fScale; break; }
			case eType.kITTime:
			{
				if( m_fTime<=timeDelta ) { resultOut = fDesired; return( false ); }
				// Moves timeDelta/m_fTime of the gap. With 1 second and steps of 0.25, the moves
				// are 1/4, then 1/3 of what remains, then 1/2, and the fourth call snaps, so the
				// value arrives on time along a straight line.
				resultOut = fCurrent - (delta*timeDelta/m_fTime);
				m_fTime -= timeDelta;
				break;
			}
			default:{ resultOut=fDesired; return( false ); }
 		}

		return( true );
	}

	public bool AsVector( Vector3 vecCurrent, Vector3 vecDesired, float timeDelta, out Vector3 resultOut )
	{
		// hottween implementation is better than a third order polynomial for animation purposes

		ms_vecRemainingDelta.x = vecCurrent.x - vecDesired.x;
		ms_vecRemainingDelta.y = vecCurrent.y - vecDesired.y;
		ms_vecRemainingDelta.z = vecCurrent.z - vecDesired.z;
		ms_fRemainingDelta = LbUtil.ZEROCLAMP( Vector3.Magnitude( ms_vecRemainingDelta ) );
		if( ms_fRemainingDelta <= mMinInterpDelta ) {
			resultOut = vecDesired;
			return( false );
		}

		switch( mInterpType )
		{
			case eType.kITNone:{ resultOut=vecDesired; return( false ); }

			case eType.kITSpring:
			{
				float x = m_fOmega * timeDelta;
				float factor = 1.0f / (1.0f + x + 0.48f *x*x + 0.235f *x*x*x);

                ms_vecTemp.x = (m_vecCurVel.x + m_fOmega * ms_vecRemainingDelta.x) * timeDelta;   // accumTemp
                ms_vecTemp.y = (m_vecCurVel.y + m_fOmega * ms_vecRemainingDelta.y) * timeDelta; 
                ms_vecTemp.z = (m_vecCurVel.z + m_fOmega * ms_vecRemainingDelta.z) * timeDelta; 
                m_vecCurVel.x = (m_vecCurVel.x - m_fOmega * ms_vecTemp.x) * factor;
                m_vecCurVel.y = (m_vecCurVel.y - m_fOmega * ms_vecTemp.y) * factor;
                m_vecCurVel.z = (m_vecCurVel.z - m_fOmega * ms_vecTemp.z) * factor;
                resultOut.x = vecDesired.x + (ms_vecRemainingDelta.x + ms_vecTemp.x) * factor;
                resultOut.y = vecDesired.y + (ms_vecRemainingDelta.y + ms_vecTemp.y) * factor;
                resultOut.z = vecDesired.z + (ms_vecRemainingDelta.z + ms_vecTemp.z) * factor;
				break;
			}

			case eType.kITLinear:
			{
				m_fFrameDelta = m_fSpeed*timeDelta;
				if( ms_fRemainingDelta <= m_fFrameDelta ) { resultOut = vecDesired; return( false ); }
				// Normalizing makes each step speed*timeDelta long along the straight line to the
				// target, whatever the mix of axes.
				ms_vecRemainingDelta = Vector3.Normalize( ms_vecRemainingDelta );
				resultOut.x = vecCurrent.x - ms_vecRemainingDelta.x*m_fFrameDelta;
				resultOut.y = vecCurrent.y - ms_vecRemainingDelta.y*m_fFrameDelta;
				resultOut.z = vecCurrent.z - ms_vecRemainingDelta.z*m_fFrameDelta;
				break;
			}

			case eType.kITScale:
			{
				resultOut.x = vecCurrent.x - ms_vecRemainingDelta.x*m_fScale;
				resultOut.y = vecCurrent.y - ms_vecRemainingDelta.y*m_fScale;
				resultOut.z = vecCurrent.z - ms_vecRemainingDelta.z*m_fScale;
				break;
			}

			case eType.kITTime:
			{
				if( m_fTime<=timeDelta ) { resultOut=vecDesired; return( false ); }

				// Writes m_fScale, the same field that kITScale uses as its fraction. Set refills
				// it when kITScale is chosen again.
				m_fScale = timeDelta/m_fTime;
				resultOut.x = vecCurrent.x - ms_vecRemainingDelta.x*m_fScale;
				resultOut.y = vecCurrent.y - ms_vecRemainingDelta.y*m_fScale;
				resultOut.z = vecCurrent.z - ms_vecRemainingDelta.z*m_fScale;
				m_fTime -= timeDelta;
				break;
			}

			default:{ resultOut=vecDesired; return( false ); }
		}

		return( true );
	}
}

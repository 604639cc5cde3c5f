/*
 * Moves a car in its parent's local space. Each Move sets the height from Altitude, then yaws the
 * car by the arc-sine of forward position over Radius. It then eases the car's pitch toward the
 * slope between steps and translates it forward by a quarter of the speed per fixed step. Last,
 * Turning nudges it sideways to hold the curve. The previous forward position and height carry
 * over between calls for the pitch.
 */
using UnityEngine;
using System;

public class CarMover 
{
	public CarMover (Transform car, float CarHeight = 0, bool _botGenerator= false, bool _isReverse = false)
	{
		thisCar =car; 
		PreviosForward = thisCar.localPosition.z;
		PreviosHeight = thisCar.localPosition.y;
		isReverse = _isReverse;
		// Zero keeps the car's current local height as the base.
		if(CarHeight == 0) 
		{
			BotHeight = thisCar.localPosition.y;
        }else{BotHeight = CarHeight;}	
		botGenerator = _botGenerator;	
		botHeightKoof0 = 0.0157079632f;
		botHeightKoof1 = 4.712389f;
	}
	public float Distance {get;set;}

	Transform thisCar;
	const float Radius = 254.648f;
	public float BotHeight ;
	bool botGenerator;
	float PreviosForward;
	float PreviosHeight;
	float botHeightKoof0;
	float botHeightKoof1;
	bool isReverse;
	
	public void Move(Vector2 Direct, float carSpeed, float JumpHeight = 0)
	{
		float carSpeed2 = carSpeed/4f;
		float deltaFF = Time.fixedDeltaTime;
		
		Vector3 position = thisCar.localPosition;
		// Height uses the unclamped z; the clamped copy below feeds only the angles, Turning and
		// PreviosForward.
		position.y = Altitude(Direct.y, Direct.x, JumpHeight,position.z);
		thisCar.localPosition = position;
		
		
		Vector3 localEulerAngles = thisCar.localEulerAngles;
		// Since 200 is below Radius, the clamp keeps z/Radius inside the arc-sine domain.
		position.z = Mathf.Clamp(position.z, 0f, 200f);
		float angle = 0f,sineAngle = position.z / CarMover.Radius;
		
		if(!isReverse)
		{
			angle = (float) (Math.Asin(sineAngle) * Mathf.Rad2Deg);
		}else
		{
			angle = 180 - (float)(Math.Asin(sineAngle) * Mathf.Rad2Deg);
		}
		
		// Direct.x scales the yaw, so 0 drives straight and ±1 curves either way. Reversed cars
		// use 180 minus the angle, and straight reversed cars face 180.
		localEulerAngles.y = Direct.x * angle;
		if(Direct.x == 0 && isReverse ){localEulerAngles.y = 180;}
		
		if(carSpeed != 0 && !botGenerator)
		{
			float Z1 = position.z - PreviosForward;				
			float angle2 = 0;
			
			if(isReverse)
			{
				angle2 = -(float) (Math.Atan2(position.y - PreviosHeight,PreviosForward - position.z)*Mathf.Rad2Deg);
			}else
			{
				angle2 = -(float) (Math.Atan2(position.y - PreviosHeight,Z1)*Mathf.Rad2Deg);
			}

			// Pitch targets of 10 degrees or more are ignored; smaller ones are eased in.
			if(Mathf.Abs(angle2) < 10)
			{
				localEulerAngles.x = Mathf.LerpAngle(localEulerAngles.x, angle2, deltaFF*5);
			}
		}
		thisCar.localEulerAngles = localEulerAngles;
		// A speed of 80 moves 20 times the fixed time step per call.
		thisCar.Translate(thisCar.forward * deltaFF*carSpeed2, Space.World);
		Distance +=deltaFF*carSpeed2;
        Turning(Direct.x, position.x ,position.z); 
		PreviosForward = position.z;
		PreviosHeight = position.y;
		
	}	
	
	void Turning(float Horizontal, float carX, float carZ)
	{
		float centerDistanceX =0;
		if(!isReverse)
		{
			centerDistanceX = Radius - carX * Horizontal;
		}else
		{
			centerDistanceX = Radius + carX * Horizontal;
		}
		// Compares the car's squared distance from the curve centre with Radius squared to tell
		// inside from outside.
		float radiusSquaredDelta = (CarMover.Radius*CarMover.Radius) - (centerDistanceX * centerDistanceX + carZ * carZ);
		float sideStep = 1f;
        
		if(radiusSquaredDelta >= 0f)
		{
			sideStep = Time.fixedDeltaTime * Horizontal * 0.5f;
        }else{sideStep = -Time.fixedDeltaTime * Horizontal * 0.5f;}
		
		// Within ±20 of the circle, no sideways step is taken.
		if (radiusSquaredDelta > 20f || radiusSquaredDelta < -20f)
		{
            thisCar.Translate(-thisCar.right * sideStep, Space.World);
        }
    }
    /// <summary>
    /// Height stays between the base and 15 above it, plus any jump, since 7.5 + 7.5·sin ranges
    /// over 0–15. Negative Vertical measures the hill from the far end (200 − Z) and positive
    /// Vertical from the near end. On curves, Z becomes arc length. Zero Vertical gives a flat base
    /// height.
    /// </summary>
    public float Altitude(float Vertical, float Horizontal, float JumpHeight, float Z)
    {
        float result = 0f;
        if(Vertical < 0f)
        {
            float hillDistance = 200f - Z;
            if(Horizontal != 0f)
            {
                hillDistance = 200f - CarMover.Radius * (float)Math.Asin(Z / CarMover.Radius);
            }	
			result = 7.5f + 7.5f * (float) Math.Sin(botHeightKoof0 * hillDistance + botHeightKoof1) + BotHeight + JumpHeight;
			
        }else
        if(Vertical > 0f)
        {
            float hillDistance = Z;
            if(Horizontal != 0f)
            {
                hillDistance = CarMover.Radius * (float)Math.Asin(Z / CarMover.Radius);
            }
            result = 7.5f + 7.5f * (float)Math.Sin(botHeightKoof0 * hillDistance + botHeightKoof1) + BotHeight + JumpHeight;
        }
        else if(Vertical == 0f)
        {
            result = BotHeight + JumpHeight;
        }
        return result;
    }
}

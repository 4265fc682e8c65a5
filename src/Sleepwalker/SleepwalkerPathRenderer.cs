/*
 * Every 0.1 s, predicts the sleepwalker's route ahead by raycasting and stores each leg as a
 * start/end pair, which OnDrawGizmos draws as lines. DrawPath follows the model's forward
 * direction, snapped to a world axis. It handles drops in the floor, blocking objects, planks,
 * trampolines and fan blowers. From each turn or landing point it recurses with the distance that
 * remains. Each prediction first sets the world substate to NonDestructive; a drop with no ground
 * beneath it switches the substate to OnTheWayToDestruction.
 */
using UnityEngine;
using System.Collections.Generic;

public class SleepwalkerPathRenderer : Script {

	public bool debug = true;
	private float previewDistance = 100;
	private float timer;
	private Transform modelTransform;
	private float updateTimeSec = 0.1f;
	private List<Vector3> start;
	private List<Vector3> end;
	private float checkInterval = 0.5f;
	public GameObject footStep;
	private int objectMask;
	private float modelRadius = 0.5f;
	private EntityMovement movement;
	
	private void Awake() {
		start = new List<Vector3>();
		end = new List<Vector3>();
		movement = this.Transform.GetComponent<EntityMovement>();
	}
	
	void Start () {
		timer = Time.time;
		modelTransform = Transform.FindChild("Model");
		// The obstacle raycast hits only the Solid Object, AirCollider and GadgetTrigger layers.
		objectMask = 1 << LayerMask.NameToLayer("Solid Object");
		objectMask += 1 << ( LayerMask.NameToLayer("AirCollider") & 31 );
		objectMask += 1 << ( LayerMask.NameToLayer("GadgetTrigger") & 31 );
 	}
	
	void Update () {
		if ( Time.time - timer >= updateTimeSec ) {
			start.Clear();
			end.Clear();
			timer = Time.time;
			Vector3 position = Transform.position;
			// Rays start half a unit below the sleepwalker's pivot.
			position.y -= 0.5f;
			WorldState.CurrentSubState = WorldState.SubState.NonDestructive;
			DrawPath ( position, modelTransform.forward, previewDistance ); 
		}
	}
	
	private void DrawPath( Vector3 position, Vector3 forward, float distance ) {
		if ( distance > 0 ) {
			// forward is snapped to the nearest world axis in the XZ plane, so each leg runs along
			// the grid.
			RoundVector(ref forward);
			float distanceLeft = distance;
			RaycastHit obstacle;
			bool isObstacle = Physics.Raycast( position, forward, out obstacle, distance, objectMask );
			if ( isObstacle ) {
				distanceLeft = obstacle.distance;
			}
			
			bool foundFloor = false; 
			{
				// Walk till like to the end
				int max = (int)(distanceLeft/checkInterval);
				// Samples are taken every checkInterval along the clear stretch; an obstacle 3
				// units ahead gives 6 samples, at 0, 0.5 and so on up to 2.5.
				for ( int i = 0; i < max; i++ ) {
					Vector3 current = position + forward * checkInterval * i;
					RaycastHit groundCurrent;
					RaycastHit groundNext;
					Vector3 poi = Grid.GetNearestWholeGridPosition(current);
					// A sample point with no ground within 2 units below, along the model's down
					// axis, counts as a drop.
					if ( !Physics.Raycast( poi, -modelTransform.up, out groundNext, 2 ) ){
						foundFloor = true;
						// The walking leg stops one unit back from the drop point.
						Vector3 fallPosition = poi - forward * 1f; 
						start.Add( position );
						end.Add( fallPosition );
						// With ground at any depth, the path lands one model-up unit above the hit
						// and continues forward, minus the walked length; with no ground, the
						// substate marks the route as heading to destruction.
						if ( Physics.Raycast( poi, -modelTransform.up, out groundCurrent ) ) {
							Vector3 landPosition = groundCurrent.point + modelTransform.up;
							start.Add( position );
							end.Add( poi );
							start.Add( poi );
							end.Add( landPosition );
							DrawPath( landPosition, forward, distance - Vector3.Distance(fallPosition, position));
						}  
						else WorldState.CurrentSubState = WorldState.SubState.OnTheWayToDestruction;
						// The first drop ends this leg; later samples and obstacle handling are
						// skipped.
						return;
					}
				}
			}
			// no floor found
			if ( !foundFloor ) {
				// obstacle found
				if ( isObstacle ) {
					
					string colliderName = obstacle.collider.name.ToLower();
					string colliderTag = obstacle.collider.tag.ToLower();
					
					// A plank does not block, so the line runs through it for the full distance.
					if ( colliderName == "plank" ) {
						start.Add( position );
						end.Add( position + forward * distance );
					}
					else if ( colliderTag == "solidobject" ||  
						colliderTag == "usableobject"){
						// Solid and usable objects end the leg modelRadius short of the hit point;
						// the path then continues along forward.Right() with the remaining
						// distance.
						Vector3 endPOS = obstacle.point - forward * modelRadius;
						start.Add( position );
						end.Add( endPOS);
						
						DrawPath( endPOS,  forward.Right(),distance - obstacle.distance );
					}
					else if ( colliderTag == "trampoline" ) {
						Trampoline tr = obstacle.transform.GetComponent<Trampoline> ();
						// The trampoline's start and end positions are flattened to the current
						// height, and the path resumes one unit past the end.
						Vector3 startPos = tr.StartPosition;
						startPos.y = position.y;
						start.Add(position);
						end.Add(startPos);
						Vector3 endPos = tr.EndPosition;
						endPos.y = position.y;
						start.Add(endPos);
						end.Add(endPos + forward);
						DrawPath( endPos + forward, forward, distance - obstacle.distance );
					}
					else if ( colliderTag == "fanblower" ) {
						FanBlower blower = obstacle.collider.transform.parent.GetComponent<FanBlower>();
						
						// The blower gives the start and end of the blown stretch for the
						// sleepwalker's height; the path then continues in the blower's direction.
						BlowInformation blowInfo = blower.GetBlowInformation(obstacle.point, movement.entityHeight);
						Vector3 s = blowInfo.BlowerStartPosition;
						Vector3 e = blowInfo.BlowerEndPosition;
						s.y = position.y;
						e.y = position.y;
						start.Add(position);
						end.Add(s);
						start.Add(s);
						end.Add(e);
						DrawPath( e, blower.BlowDirection, distance - obstacle.distance );
					}
				}
				else {
					// If nothing is hit and there is no drop, the leg runs straight for the full
					// distance.
					start.Add( position );
					end.Add( position + forward * distance );
				}
			}
		}
	}
	
    private void OnDrawGizmos() {
		if ( debug ) {
			if ( this.start != null ) {
				for ( int i = 0; i < this.start.Count; i++ ) {
	       			Gizmos.DrawLine( this.start[i], this.end[i] );
				}
			}
		}
    }
	
	private void RoundVector( ref Vector3 vector) {
		// The angle is truncated toward zero to a multiple of 90: 89.95° becomes 90° thanks to the
		// nudge, 45° becomes 0° and -135° becomes -90°; y is left as it was.
		float angle = Mathf.Atan2(vector.z, vector.x)* Mathf.Rad2Deg;
		angle = (int)(angle/90 + Mathf.Sign(angle)*0.001f)*90; // float error just short of an axis still counts as on it
		angle *= Mathf.Deg2Rad;
		vector.x = Mathf.Cos(angle);
		vector.z = Mathf.Sin(angle);
	}
}

using UnityEngine;
using UnityScript.Lang;
/// <summary>
/// Draws jagged lines from this object toward myTarget with its own LineRenderer plus one child
/// LineRenderer per branch.
/// </summary>
[System.Serializable]
public class LightningEffect : MonoBehaviour{

public Transform myTarget;
public Material lightningMaterial;
public Material glowMaterial;
/// <summary>
/// Seconds between redraws, not a rate; zero or less redraws every frame.
/// </summary>
public float redrawSpeed;
private float redrawTimer;
public bool ThreeD;
public bool Glow;

public float lightningStepSize;
public float lightningStepRadius;
public int lightningBranches;
/// <summary>
/// Chance per point of becoming a branch point, compared with Random.value.
/// </summary>
public float branchPotential;

public float lightningSizeStartMain;
public float lightningSizeEndMain;
public float lightningSizeStartBranch;
public float lightningSizeEndBranch;

public bool FullBranchIsMain;

public bool BranchesSpreading;
public bool SpreadFromBranches;
public bool TreedBranches;
public float BranchSpreadRadius;
public float BranchShortening;

/// <summary>
/// Index 0 is this GameObject itself, then the lightningBranches children, so the length is
/// lightningBranches + 1.
/// </summary>
private Array renderArray = new Array();
/// <summary>
/// Same index as renderArray: glowArray[i] is the child of renderArray[i]. Stays empty if Glow was
/// off at Start.
/// </summary>
private Array glowArray = new Array();
/// <summary>
/// Start points for later renderers, taken last-in first-out; holds Vector2 in 2D and Vector3 in
/// 3D, so it is cleared on each redraw.
/// </summary>
private Array branchPoints = new Array();

/// <summary>
/// Countdown of points left this redraw; once below lightningBranches every point is kept as a
/// branch point.
/// </summary>
private int totalBranchSegments;

/// <summary>
/// Default to zero, so until a target is assigned the lightning aims at the world origin.
/// </summary>
private Vector2 lastKnownTargetPos;
private Vector3 lastKnownTargetPosThree;

/// <summary>
/// Multiplier on line widths for the glow lines; main start width 0.2 with GlowRange 3 gives 0.6.
/// </summary>
public float GlowRange;

public void Start(){
	// Written negated so NaN is also reset to zero, since every comparison with NaN is false.
	if(!(BranchShortening >= 0))
		BranchShortening = 0;
	
	// This GameObject must already carry a LineRenderer; it is cast and used as the first
	// renderer.
	renderArray.push(gameObject);
	GameObject lineRenderTemp = new GameObject();
	lineRenderTemp.name = "Lightning Effect Temp Renderer";
	((LineRenderer) GetComponent(typeof(LineRenderer))).material = lightningMaterial;
	for(int i = 0; i < lightningBranches; i++){
		GameObject newObj = (GameObject) Instantiate(lineRenderTemp);
		newObj.transform.parent = transform;// for parent updating / deletion
		newObj.name = "lightning branch";
		newObj.AddComponent(typeof(LineRenderer));
		((LineRenderer) newObj.GetComponent(typeof(LineRenderer))).material = lightningMaterial;
		renderArray.push(newObj);
	}
	if(Glow){
		for(int i = 0; i < renderArray.Count; i++){
			GameObject prevObj = (GameObject) renderArray[i];
			GameObject newGlowObj = (GameObject) Instantiate(lineRenderTemp);
			newGlowObj.transform.parent = prevObj.transform;// for parent updating / deletion
			newGlowObj.name = "lightning branch Glow";
			newGlowObj.AddComponent(typeof(LineRenderer));
			((LineRenderer) newGlowObj.GetComponent(typeof(LineRenderer))).material = glowMaterial;
			glowArray.push(newGlowObj);
		}
	}
	
	if(myTarget){
	lastKnownTargetPos = myTarget.position;//needed for movement tracking
	lastKnownTargetPosThree = myTarget.position;
	}
	
	Destroy(lineRenderTemp); //don't need template anymore!
}

//public so it can be added at runtime
public void AddTarget(Transform newTarget)
{
	myTarget = newTarget;
}


public void Update() {
// A destroyed target tests false, so the line keeps aiming at its last position.
if (myTarget){
	lastKnownTargetPos = myTarget.position;//needed for movement tracking
	lastKnownTargetPosThree = myTarget.position;
}
	redrawTimer -= Time.deltaTime;
	if(redrawTimer <= 0){
	if(!(BranchShortening >= 0))
		BranchShortening = 0;
		CreateBranchedLightning();
		UpdateGlow();
		redrawTimer = redrawSpeed;
	}

}

/// <summary>
/// Only hides glow lines when Glow is switched off after Start; drawing with Glow on enables them
/// again.
/// </summary>
public void UpdateGlow (){
if(!Glow && glowArray.length > 0){
		for(int i = 0; i < glowArray.length; i++){
			GameObject glowLine = (GameObject) glowArray[i];
			((LineRenderer) glowLine.GetComponent(typeof(LineRenderer))).enabled = false;
		}
	}
}
/// <summary>
/// Draws every renderer in order; later renderers start from the most recently stored branch point.
/// </summary>
void CreateBranchedLightning(){
	
	
	 //chooses a branch to leave pure if covering additionally in another line is needed
	int mainBranch = 0;
	
	// Random.Range with ints excludes the upper bound, so any renderer index can be chosen;
	// otherwise index 0, this object's own line.
	if(!FullBranchIsMain)
		mainBranch = Random.Range(0, renderArray.length);
	
	
	if(ThreeD){
	
	Vector3 startPos = transform.position;
	float numberOfPoints = Vector3.Distance(startPos,lastKnownTargetPosThree);
	// Example: target 10 units away with step 0.5 gives 20 points.
	numberOfPoints = numberOfPoints/lightningStepSize;
	
	// Example: 3 renderers and 20 points give a budget of 60.
	totalBranchSegments = (int)(renderArray.length * numberOfPoints);
	branchPoints.clear();
	
	
	Vector3 EndPos = lastKnownTargetPosThree;
	
	for(int i = 0; i< renderArray.length;i++){
		GameObject LightningObject = (GameObject) renderArray[i];
		GameObject GlowLightningObject = null;
		if(Glow)
			GlowLightningObject = (GameObject) glowArray[i];
		if(BranchesSpreading && i != mainBranch){
			if(SpreadFromBranches){
			// Accumulates: each spreading branch offsets the previous end point, so ends drift
			// further out in a random walk.
			EndPos += Random.insideUnitSphere * BranchSpreadRadius;
			}
			else{
			EndPos = lastKnownTargetPosThree + Random.insideUnitSphere * BranchSpreadRadius;//ignores last branch
			}
			
			// Example: distance 10, step 0.5, BranchShortening 0.5 and i = 2 give 20 * 0.5 / 2 = 5
			// points; Max avoids dividing by zero at i = 0.
			if(TreedBranches)
				numberOfPoints = (Vector3.Distance(startPos,EndPos)/lightningStepSize) * BranchShortening/Mathf.Max(i, 1);//branches are shorter
			else
				numberOfPoints = (Vector3.Distance(startPos,EndPos)/lightningStepSize) * BranchShortening;//branches are shorter
			if(Glow)
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),(LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer)),startPos,EndPos,(int) numberOfPoints);//creates and also handles branching
			else
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),startPos,EndPos,(int) numberOfPoints);//creates and also handles branching
			}
		else{ //if start position was dependant on another lightning effect this would stay a true branch and not auto shorten
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain,lightningSizeEndMain);
			if(Glow){
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain * GlowRange,
				lightningSizeEndMain * GlowRange);
				}
			
			// Narrows the line drawn just before this one to branch widths, ending at main start
			// width.
			if(!FullBranchIsMain && i > 0){
			GameObject PreviousLightningObject = (GameObject) renderArray[i - 1];
			((LineRenderer) PreviousLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch,lightningSizeStartMain);
			}
			
			if(Glow)
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),(LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer)),startPos,lastKnownTargetPosThree,(int) numberOfPoints);
			else	
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),startPos,lastKnownTargetPosThree,(int) numberOfPoints);
			}
			
			// Pops the newest branch point, so the next renderer starts there and its point count
			// is measured from it to the target.
			if(branchPoints.length != 0){//took some branching points, you can't go back
			startPos = (Vector3) branchPoints.pop();
			numberOfPoints = (Vector3.Distance(startPos,lastKnownTargetPosThree) / lightningStepSize);
			
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
			if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
				
			if(i != mainBranch){
				((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch,lightningSizeEndBranch);
				if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch * GlowRange,
				lightningSizeEndBranch * GlowRange);
			}
			else{
				((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain,lightningSizeEndMain);
				if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain * GlowRange,
				lightningSizeEndMain * GlowRange);
				}
			if(!(numberOfPoints >= 2))
			numberOfPoints = 2;
			 
		}
		
		else{ //no more branch points, don't draw line for now
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = false;
			if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = false;
				}
		
		}
	//end 3D
	}else{
	//begin 2D
	
	Vector2 startPos2 = transform.position;
	float numberOfPoints2 = Vector2.Distance(startPos2,lastKnownTargetPos);
	numberOfPoints2 = numberOfPoints2/lightningStepSize;
	
	totalBranchSegments = (int)(renderArray.length * numberOfPoints2);
	branchPoints.clear();
	
	
	Vector2 EndPos2 = lastKnownTargetPos;
	
	for(int i = 0; i< renderArray.length;i++){
		GameObject LightningObject = (GameObject) renderArray[i];
		GameObject GlowLightningObject = null;
		if(Glow)
		GlowLightningObject = (GameObject) glowArray[i];
		if(BranchesSpreading && i != mainBranch){
			if(SpreadFromBranches){
			// The cast keeps only x and y of the sphere sample, giving an offset inside a disc of
			// BranchSpreadRadius.
			EndPos2 += (Vector2) Random.insideUnitSphere * BranchSpreadRadius;
			}
			else{
			// Here the spread shrinks with the index: radius 2 at i = 4 gives an offset of at most
			// 0.5.
			EndPos2 = lastKnownTargetPos + (Vector2) Random.insideUnitSphere * BranchSpreadRadius/Mathf.Max(i, 1);//ignores last branch
			}
			
			if(TreedBranches)
				numberOfPoints2 = (Vector2.Distance(startPos2,EndPos2)/lightningStepSize) * BranchShortening/Mathf.Max(i, 1);//branches are shorter
			else
				numberOfPoints2 = (Vector3.Distance(startPos2,EndPos2)/lightningStepSize) * BranchShortening;//branches are shorter
			if(Glow)
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),(LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer)),startPos2,EndPos2,(int) numberOfPoints2);//creates and also handles branching
			else
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),startPos2,EndPos2,(int) numberOfPoints2);//creates and also handles branching
			}
		else{ //if start position was dependant on another lightning effect this would stay a true branch and not auto shorten
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain,lightningSizeEndMain);
			if(Glow){
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain * GlowRange,
				lightningSizeEndMain * GlowRange);
				}
			
			if(!FullBranchIsMain && i > 0){
			GameObject PreviousLightningObject = (GameObject) renderArray[i - 1];
			((LineRenderer) PreviousLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch,lightningSizeStartMain);
			}
			
			if(Glow)
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),(LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer)),startPos2,lastKnownTargetPos,(int) numberOfPoints2);
			else	
				CreateLightning((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer)),startPos2,lastKnownTargetPos,(int) numberOfPoints2);
			}
			
			if(branchPoints.length != 0){//took some branching points, you can't go back
			startPos2 = (Vector2) branchPoints.pop();
			numberOfPoints2 = (Vector2.Distance(startPos2,lastKnownTargetPos) / lightningStepSize);
			
			
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
			if(Glow)
			((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = true;
			
			if(i != mainBranch){
				((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch,lightningSizeEndBranch);
				if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartBranch * GlowRange,
				lightningSizeEndBranch * GlowRange);
			}
			else{
				((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain,lightningSizeEndMain);
				if(Glow)
				((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).SetWidth(lightningSizeStartMain * GlowRange,
				lightningSizeEndMain * GlowRange);
				}
			if(!(numberOfPoints2 >= 2))
			numberOfPoints2 = 2;
			 
		}
		else{
			((LineRenderer) LightningObject.GetComponent(typeof(LineRenderer))).enabled = false;//no more branch points, don't draw line for now
			if(Glow)
			((LineRenderer) GlowLightningObject.GetComponent(typeof(LineRenderer))).enabled = false;
		}	
		}	
	}
	//end 2D
}

/// <summary>
/// Walks toward the end in fixed steps with jitter, so the line can stop short or overshoot when
/// numPoints does not match the distance.
/// </summary>
void CreateLightning (LineRenderer lineRenderer, Vector2 startingPosition, Vector2 endPosition, int numPoints){
	if(numPoints < 3)
		numPoints = 3;//sanity check, otherwise error
	
	lineRenderer.SetVertexCount(numPoints);//lightning points
	lineRenderer.SetPosition(0,startingPosition);//initial position
	
	// Guards the integer division by lightningBranches in the loop below.
	if(lightningBranches <= 0)
	lightningBranches = 1;
	
	Vector2 currentPosition = startingPosition;
	Vector2 direction;
	
	for(int i = 1; i < numPoints;i++){
		direction = endPosition - currentPosition;
		// When the walk lands on the end, Normalize gives a zero vector and the point only
		// jitters.
		direction.Normalize();
		currentPosition += direction * lightningStepSize; //distance between each point, this doesn't take into account distance between start and end!!
		
		currentPosition += new Vector2(Random.Range (-lightningStepRadius, lightningStepRadius), Random.Range (-lightningStepRadius, lightningStepRadius));
		lineRenderer.SetPosition(i,currentPosition); //no points in repeating / predictable places
		// Caps stored points as the walk advances: with lightningBranches 2, at i = 5 it still
		// samples while 4 or fewer are stored.
		if(branchPoints.length <= (i / lightningBranches) * 2){
		HandleBranchPotential(currentPosition);//handles creating a branch if point is created in this iteration
		//the limiter prevents the combining of 2 points, thus making lightning lines go off screen
		}
	}
}
/// <summary>
/// Same walk, writing each point to both renderers so the glow traces the line exactly.
/// </summary>
void CreateLightning (LineRenderer lineRenderer, LineRenderer glowRenderer, Vector2 startingPosition, Vector2 endPosition, int numPoints){
	if(numPoints < 3)
		numPoints = 3;//sanity check, otherwise error
	
	lineRenderer.SetVertexCount(numPoints);//lightning points
	glowRenderer.SetVertexCount(numPoints);
	lineRenderer.SetPosition(0,startingPosition);//initial position
	glowRenderer.SetPosition(0,startingPosition);
	
	if(lightningBranches <= 0)
	lightningBranches = 1;
	
	Vector2 currentPosition = startingPosition;
	Vector2 direction;
	
	for(int i = 1; i < numPoints;i++){
		direction = endPosition - currentPosition;
		direction.Normalize();
		currentPosition += direction * lightningStepSize; //distance between each point, this doesn't take into account distance between start and end!!
		
		currentPosition += new Vector2(Random.Range (-lightningStepRadius, lightningStepRadius), Random.Range (-lightningStepRadius, lightningStepRadius));
		lineRenderer.SetPosition(i,currentPosition); //no points in repeating / predictable places
		glowRenderer.SetPosition(i,currentPosition);
		if(branchPoints.length <= (i / lightningBranches) * 2){
		HandleBranchPotential(currentPosition);//handles creating a branch if point is created in this iteration
		//the limiter prevents the combining of 2 points, thus making lightning lines go off screen
		}
	}
}


void CreateLightning (LineRenderer lineRenderer, Vector3 startingPosition, Vector3 endPosition, int numPoints){
	if(numPoints < 3)
		numPoints = 3;//sanity check, otherwise error
	
	lineRenderer.SetVertexCount(numPoints);//lightning points
	lineRenderer.SetPosition(0,startingPosition);//initial position
	
	if(lightningBranches <= 0)
	lightningBranches = 1;
	
	Vector3 currentPosition = startingPosition;
	Vector3 direction;
	
	for(int i = 1; i < numPoints;i++){
		direction = endPosition - currentPosition;
		direction.Normalize();
		currentPosition += direction * lightningStepSize; //distance between each point, this doesn't take into account distance between start and end!!
		
		currentPosition += new Vector3(Random.Range (-lightningStepRadius, lightningStepRadius), Random.Range (-lightningStepRadius, lightningStepRadius),0);
		lineRenderer.SetPosition(i,currentPosition); //no points in repeating / predictable places
		if(branchPoints.length <= (i / lightningBranches) * 2){
		HandleBranchPotential(currentPosition);//handles creating a branch if point is created in this iteration
		//the limiter prevents the combining of 2 points, thus making lightning lines go off screen
		}
	}
}
void CreateLightning (LineRenderer lineRenderer, LineRenderer glowRenderer, Vector3 startingPosition, Vector3 endPosition, int numPoints){
	if(numPoints < 3)
		numPoints = 3;//sanity check, otherwise error
	
	lineRenderer.SetVertexCount(numPoints);//lightning points
	glowRenderer.SetVertexCount(numPoints);
	lineRenderer.SetPosition(0,startingPosition);//initial position
	glowRenderer.SetPosition(0,startingPosition);
	
	if(lightningBranches <= 0)
	lightningBranches = 1;
	
	Vector3 currentPosition = startingPosition;
	Vector3 direction;
	
	for(int i = 1; i < numPoints;i++){
		direction = endPosition - currentPosition;
		direction.Normalize();
		currentPosition += direction * lightningStepSize; //distance between each point, this doesn't take into account distance between start and end!!
		
		currentPosition += new Vector3(Random.Range (-lightningStepRadius, lightningStepRadius), Random.Range (-lightningStepRadius, lightningStepRadius),0);
		lineRenderer.SetPosition(i,currentPosition); //no points in repeating / predictable places
		glowRenderer.SetPosition(i,currentPosition);
		if(branchPoints.length <= (i / lightningBranches) * 2){
		HandleBranchPotential(currentPosition);//handles creating a branch if point is created in this iteration
		//the limiter prevents the combining of 2 points, thus making lightning lines go off screen
		}
	}
}

/// <summary>
/// Counts down every call; stores while fewer than lightningBranches are held, randomly or forcibly
/// once the budget runs low.
/// </summary>
void HandleBranchPotential (Vector2 positionToBranch){
	totalBranchSegments--;
	if(lightningBranches > branchPoints.length)
	if(Random.value <= branchPotential || totalBranchSegments < lightningBranches) // make sure we don't run out of points to branch at before we finish
			branchPoints.push(positionToBranch);
}
void HandleBranchPotential (Vector3 positionToBranch){
	totalBranchSegments--;
	if(lightningBranches > branchPoints.length)
	if(Random.value <= branchPotential || totalBranchSegments < lightningBranches) // make sure we don't run out of points to branch at before we finish
			branchPoints.push(positionToBranch);
}
}

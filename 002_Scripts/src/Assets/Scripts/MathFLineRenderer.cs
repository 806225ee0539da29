/*
 * Draws a curve on the attached LineRenderer by evaluating a list of one-operation text
 * expressions at evenly spaced X samples. Every frame, Update advances A to D by their per-second
 * deltas, snapshots them into the totals and rebuilds every vertex. Each expression's value is
 * stored in results, where later expressions and the single terms Y and Z read it back as "E" plus
 * an index. Y and Z supply each point's y and z.
 */
using UnityEngine;
using System.Globalization;

public class MathFLineRenderer : MonoBehaviour
{
	[Multiline(5)]
	public string comments;
	
	public int lineResolution = 100;
	[Header("Constants: time, PI")]
	[Header("Variables")]
	[Header("Functions: sin A, cos A, tan A, abs A, pow A B, sqrt A, sign A")]
	[Header("Operations: +, -, *, /")]
	public float A;
	public float B, C, D, deltaA, deltaB, deltaC, deltaD;
	float totalA, totalB, totalC, totalD, totalDeltaA, totalDeltaB, totalDeltaC, totalDeltaD;
	
	InputDomain X = new InputDomain(-1f, 1f);
	public float startValueX = -1f, endValueX = 1f;
	
	public string[] expressions;
	public string Y, Z;
	public float[] results;
	
	LineRenderer lineRenderer;
	float currentX;
	
	void Awake()
	{
		lineRenderer = GetComponent<LineRenderer>();
		
		// Without a LineRenderer the component disables itself, so Update never touches a missing
		// renderer.
		if(!lineRenderer)
		{
			enabled = false;
		}
		else SetControlPointsPositions();
	}
	
	void Update()
	{
		X.startValue = startValueX;
		X.endValue = endValueX;
		
		if(deltaA != 0)
		{
			A += Time.deltaTime * deltaA;
		}
		if(deltaB != 0)
		{
			B += Time.deltaTime * deltaB;
		}
		if(deltaC != 0)
		{
			C += Time.deltaTime * deltaC;
		}
		if(deltaD != 0)
		{
			D += Time.deltaTime * deltaD;
		}
		// The evaluator reads these snapshots, not the public fields directly.
		totalA = A; totalB = B; totalC = C; totalD = D;
		SetControlPointsPositions();
	}
	
	void SetControlPointsPositions()
	{
		lineRenderer.SetVertexCount(lineResolution); // The number of points on the Line
		results = new float[expressions.Length];
		
		// Sample spacing: from -1 to 1 with 100 points, the step is 2/99, about 0.0202.
		float length = (X.endValue - X.startValue) / (lineResolution - 1);
		string[] theExpression;
		
		for(int j = 0; j < lineResolution; j++)
		{
			// The last sample is set exactly to endValue, so rounding in the step can't leave it
			// short.
			currentX = j < lineResolution - 1 ? X.startValue + (j) * length : X.endValue;
			
			// Expressions are evaluated in order, so an "E n" reference sees the current sample
			// only for earlier entries. At the first sample, later entries are still 0; after that
			// they hold the previous sample's value.
			for(int i = 0; i < expressions.Length; i++)
			{
				// Operators need surrounding spaces and are checked before function names; the
				// first match wins. For example, "X + A" splits into "X" and "A".
				if(expressions[i].Contains(" + "))
				{
					theExpression = TrimStringArrayElements(expressions[i].Split(new char[] {'+'}));
					results[i] = GetNumberFromExpressionPart(theExpression[0]) + GetNumberFromExpressionPart(theExpression[1]);
				} else
				
				if(expressions[i].Contains(" - "))
				{
					// Splitting on " - " rather than '-' keeps a negative literal such as "-1"
					// intact.
					theExpression = TrimStringArrayElements(expressions[i].Split(new string[] {" - "}, System.StringSplitOptions.None));
					results[i] = GetNumberFromExpressionPart(theExpression[0]) - GetNumberFromExpressionPart(theExpression[1]);
				} else
				
				if(expressions[i].Contains(" * "))
				{
					theExpression = TrimStringArrayElements(expressions[i].Split(new char[] {'*'}));
					results[i] = GetNumberFromExpressionPart(theExpression[0]) * GetNumberFromExpressionPart(theExpression[1]);
				} else
				
				if(expressions[i].Contains(" / "))
				{
					theExpression = TrimStringArrayElements(expressions[i].Split(new char[] {'/'}));
					results[i] = GetNumberFromExpressionPart(theExpression[0]) / GetNumberFromExpressionPart(theExpression[1]);
				} else
				
				if(expressions[i].Contains("sin"))
				{
					// Removing "sin " leaves the single operand, e.g. "sin X" becomes "X".
					results[i] = Mathf.Sin(GetNumberFromExpressionPart(expressions[i].Replace("sin ", string.Empty).Trim()));
				} else
				
				if(expressions[i].Contains("cos"))
				{
					results[i] = Mathf.Cos(GetNumberFromExpressionPart(expressions[i].Replace("cos ", string.Empty).Trim()));
				} else
				
				if(expressions[i].Contains("tan"))
				{
					results[i] = Mathf.Tan(GetNumberFromExpressionPart(expressions[i].Replace("tan ", string.Empty).Trim()));
				} else
				
				if(expressions[i].Contains("abs"))
				{
					results[i] = Mathf.Abs(GetNumberFromExpressionPart(expressions[i].Replace("abs ", string.Empty).Trim()));
				} else
				
				if(expressions[i].Contains("sqrt"))
				{
					results[i] = Mathf.Sqrt(GetNumberFromExpressionPart(expressions[i].Replace("sqrt ", string.Empty).Trim()));
				} else
				
				if(expressions[i].Contains("pow"))
				{
					// pow takes two space-separated operands: "pow X 2" yields "X" and "2".
					string[] operation = expressions[i].Replace("pow ", string.Empty).Split(' ');
					results[i] = Mathf.Pow(GetNumberFromExpressionPart(operation[0].Trim()), GetNumberFromExpressionPart(operation[1].Trim()));
				} else
				
				if(expressions[i].Contains("sign"))
				{
					results[i] = System.Math.Sign(GetNumberFromExpressionPart(expressions[i].Replace("sign ", string.Empty).Trim()));
				}
			}

			Vector3 position = new Vector3(currentX, GetNumberFromExpressionPart(Y), GetNumberFromExpressionPart(Z));
			// The computed point is converted from world space into this transform's local space
			// before it is assigned.
			position = transform.InverseTransformPoint(position);

			lineRenderer.SetPosition(j, position);
		}
	}
	
	string[] TrimStringArrayElements(string[] sa)
	{
		for(int i = 0; i < sa.Length; i++)
		{
			sa[i] = sa[i].Trim();
		}
		
		return sa;
	}
	
	/// <summary>
	/// Resolves one term: exact names X and A to D first, then substring tests for an E index, time
	/// and PI, otherwise an invariant-culture number, so "0.5" parses the same in any locale.
	/// </summary>
	float GetNumberFromExpressionPart(string s)
	{
		if(s.Trim() == "X")
		{
			return currentX;
		} else
		
		if(s.Trim() == "A")
		{
			return totalA;
		} else
		
		if(s.Trim() == "B")
		{
			return totalB;
		} else
		
		if(s.Trim() == "C")
		{
			return totalC;
		} else
		
		if(s.Trim() == "D")
		{
			return totalD;
		} else
		
		if(s.Contains("E"))
		{
			// For example, "E2" returns results[2].
			return results[int.Parse(s.Replace("E", string.Empty).Trim())];
		} else
		
		if(s.Contains("time"))
		{
			return Time.time;
		} else
		
		if(s.Contains("PI"))
		{
			return Mathf.PI;
		} else
		
		{
			return float.Parse(s, CultureInfo.InvariantCulture.NumberFormat);
		}
	}
}

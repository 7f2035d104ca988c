/*
 * Holds eight TextMesh slots that TestNetwork fills with one stage's fields.
 */
using UnityEngine;

public class TestData : MonoBehaviour {

	public TextMesh stageId;
	public TextMesh creatorId;
	public TextMesh stageIndex;
	public TextMesh stageName;
	public TextMesh playNum;
	public TextMesh clearNum;
	public TextMesh recommend;
	public TextMesh stageData;

	
}

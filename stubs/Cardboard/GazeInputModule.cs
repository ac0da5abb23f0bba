// Stand-in for Google Cardboard's GazeInputModule: a plain input module component, no gaze input.
using UnityEngine.EventSystems;

public class GazeInputModule : BaseInputModule
{
}

// Stand-in for the car physics package's Skidmarks (not available here): the scene's shared skid mark
// object the cars are given; nothing is drawn here, so it holds no marks.
public class Skidmarks : UnityEngine.MonoBehaviour { }

/*
 * Animates a hexagon between its minimum and maximum base heights, ending with a short bounce.
 */
using RSG;

public class HexagonEffectManager : Singleton<HexagonEffectManager> {
    public const bool MOVE_UP = true;
    public const bool MOVE_DOWN = false;

    // animation paramter
	public float hexMoveTime = 0.1f;
	public float hexMoveUpBounceDist = 0.2f;
	public float hexMoveDownBounceDist = 0.1f;
	public float hexBounceTime = 0.05f;

	public IPromise MoveHexagon(Hexagon hexagon, bool isMoveUp) {
        float from = isMoveUp? Hexagon.MIN_BASE_HEIGHT : Hexagon.MAX_BASE_HEIGHT;
        float to = isMoveUp? Hexagon.MAX_BASE_HEIGHT : Hexagon.MIN_BASE_HEIGHT;
        float dist = isMoveUp? hexMoveUpBounceDist : hexMoveDownBounceDist;
        
        // Set to the target before the animation starts, so anything reading baseHeight sees the
        // final value while SetHeight is still being driven.
        hexagon.baseHeight = to;

        return Singleton<AnimationUtil>.Instance.AnimateChangeBounce(from, to, hexMoveTime, hexagon.SetHeight, dist, hexBounceTime);
	}
}

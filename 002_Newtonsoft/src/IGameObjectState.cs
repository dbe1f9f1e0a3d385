/// <summary>
/// State contract that mirrors Unity's per-frame, fixed-step and late update callbacks.
/// </summary>
public interface IGameObjectState
{
  void Update();
  void FixedUpdate();
  void LateUpdate();
}

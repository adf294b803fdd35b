/// <summary>
/// Shows one item, passed untyped, so implementers must cast it themselves.
/// </summary>
public interface IItemFrame{

    void SetItem(object item);
}

/// <summary>
/// Shows a collection of items, passed as one untyped object.
/// </summary>
public interface IItemPage{

    void SetItems(object items);
}

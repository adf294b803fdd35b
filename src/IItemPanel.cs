/*
 * Item panel contract whose show and hide animations return promises that can be chained.
 */
using RSG;

public interface IItemPanel
{
    void Initialize();

    void SetItems(object items);

    IPromise AnimationHidePanel();

    IPromise AnimationShowPanel(string kind);
}

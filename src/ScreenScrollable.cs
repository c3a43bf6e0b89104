/// <summary>
/// Base for screens backed by a UIScrollableBase on the same object. Awake fetches that component
/// and sets it up with the subclass's fetch_data result. refresh and input toggling are forwarded
/// to it.
/// </summary>
public abstract class ScreenScrollable : ScreenBase
{
    protected UIScrollableBase m_scrollable_base;
    protected abstract ISortable[] fetch_data();

    public override void refresh()
    {
        m_scrollable_base.refresh();
    }

    protected override void toggle_additional_input(bool available)
    {
        m_scrollable_base.toggle_additional_input(available);
    }

    protected override void Awake()
    {
        base.Awake();

        m_scrollable_base = gameObject.GetComponent<UIScrollableBase>();
        m_scrollable_base.setup(this, fetch_data());
    }
}

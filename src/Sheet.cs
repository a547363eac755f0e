/// <summary>
/// Plain container for scene cells, their int- and string-keyed lookups, extra cells and two
/// routers, with no logic of its own.
/// </summary>
public class Sheet {
    public SceneCell[] m_cells;
    public System.Collections.Generic.Dictionary<int, SceneCell> m_mapCellByIndex;
    public System.Collections.Generic.Dictionary<string, SceneCell> m_mapCellByName;
    public SceneCell[] m_extraCells;
    public Router m_router;
    public Router m_secondaryRouter;

    public Sheet() {
    }
}

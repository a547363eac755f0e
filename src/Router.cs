using System.Collections.Generic;

// Shortest routes on a sheet's 16-px cells (8 neighbours, no cut corners) and the stepping along
// one. A tile is walkable when the sheet has a cell for it.
public class Router
{
	Sheet m_sheet;
	public List<int> m_path = new List<int>();	// tile pairs: the start, then the waypoints
	public int m_waypointCount;
	public int m_waypointIndex;
	public int m_targetX;
	public int m_targetY;
	public bool m_started;
	HashSet<int> m_cells;
	static readonly int[] DX = { 1, -1, 0, 0, 1, 1, -1, -1 };
	static readonly int[] DY = { 0, 0, 1, -1, 1, -1, 1, -1 };

	public Router(Sheet sheet)
	{
		m_sheet = sheet;
	}

	static int Key(int col, int row)
	{
		return row * 65536 + col;
	}

	public void Init()
	{
		m_cells = new HashSet<int>();
		for (int i = 0; i < m_sheet.m_cells.Length; i++)
			m_cells.Add(Key(m_sheet.m_cells[i].m_col, m_sheet.m_cells[i].m_row));
	}

	public void Deinit()
	{
		m_cells = null;
		ClearPath();
	}

	public void ClearPath()
	{
		m_path.Clear();
		m_waypointCount = 0;
		m_waypointIndex = 0;
		m_started = false;
	}

	bool Open(int col, int row)
	{
		return m_cells.Contains(Key(col, row));
	}

	// From a position in 1/1000 px (in tile col, row) to a cell centre in px: 1 when a route is
	// found, its waypoints being the tile centres where it turns, 0 otherwise.
	public int FindPath(int posX, int posY, int col, int row, int toX, int toY)
	{
		ClearPath();
		if (m_cells == null)
			return 0;
		if (Open(posX / 16000, posY / 16000))
		{
			col = posX / 16000;
			row = posY / 16000;
		}
		int start = Key(col, row), goal = Key(toX / 16, toY / 16);
		if (!m_cells.Contains(start) || !m_cells.Contains(goal))
			return 0;
		Dictionary<int, int> from = new Dictionary<int, int> { [start] = start };
		Dictionary<int, int> cost = new Dictionary<int, int> { [start] = 0 };
		PriorityQueue<int, int> queue = new PriorityQueue<int, int>();
		queue.Enqueue(start, 0);
		while (queue.TryDequeue(out int k, out _) && k != goal)
		{
			int x = k % 65536, y = k / 65536;
			for (int d = 0; d < 8; d++)
			{
				int nx = x + DX[d], ny = y + DY[d], n = Key(nx, ny);
				if (!Open(nx, ny) || (d >= 4 && (!Open(nx, y) || !Open(x, ny))))
					continue;
				int c = cost[k] + (d >= 4 ? 14 : 10);
				if (cost.TryGetValue(n, out int old) && old <= c)
					continue;
				cost[n] = c;
				from[n] = k;
				int hx = System.Math.Abs(goal % 65536 - nx), hy = System.Math.Abs(goal / 65536 - ny);
				queue.Enqueue(n, c + 10 * (hx + hy) - 6 * System.Math.Min(hx, hy));
			}
		}
		if (!from.ContainsKey(goal))
			return 0;
		List<int> tiles = new List<int> { goal };
		while (tiles[0] != start)
			tiles.Insert(0, from[tiles[0]]);
		m_path.Add(col);
		m_path.Add(row);
		for (int i = 1; i < tiles.Count || i == 1; i++)
		{
			int t = tiles[System.Math.Min(i, tiles.Count - 1)];
			if (i + 1 < tiles.Count && tiles[i + 1] - t == t - tiles[i - 1])
				continue;
			m_path.Add(t % 65536);
			m_path.Add(t / 65536);
		}
		m_waypointCount = m_path.Count / 2 - 1;
		Aim();
		return 1;
	}

	// The current waypoint's tile centre, in 1/1000 px.
	void Aim()
	{
		int i = 2 + System.Math.Min(m_waypointIndex, m_waypointCount - 1) * 2;
		if (i < 2)
			return;
		m_targetX = m_path[i] * 16000 + 8000;
		m_targetY = m_path[i + 1] * 16000 + 8000;
	}

	// Moves step (1/1000 px) toward the current waypoint: true when it reaches or passes it, the
	// next waypoint then being current. Once under way, the route's first leg is not shown (m_started).
	public bool MoveScanline(int posX, int posY, int step)
	{
		Aim();
		if (step == 0)
			return false;
		m_started = true;
		long dx = m_targetX - posX, dy = m_targetY - posY;
		if (dx * dx + dy * dy > (long)step * step)
			return false;
		if (m_waypointIndex < m_waypointCount)
			m_waypointIndex++;
		Aim();
		return true;
	}
}

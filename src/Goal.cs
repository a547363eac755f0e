/*
 * Tracks a goal as an ordered array of states plus a selected index, where -1 means stopped or
 * ended. Initial picks a state, the first by default, and runs its enter action. ChangeState runs
 * the current state's exit action and then the new state's enter action; NextState and PrevState
 * step through it, and a step past the last state ends the goal. Initial, End and ChangeState each
 * call NotifyStateChanged, which passes this goal to the current scene's RemoveDelays. m_own is
 * set only while an exit action runs, and it blocks nested changes made from that action.
 */
using System;

[Serializable]
public class Goal
{
    //==================================================
    // m_name : ゴール名（state を参照するときはこの name を使う）
    // m_states[] : このゴールが持つステートの配列
    // m_own : ステート変更中の再入を防ぐフラグ
    // m_selectedStateIndex : 現在のステートのインデックス（-1 は終了状態）

    public string m_name;
    public GoalState[] m_states; 
    public bool m_own;
    public int m_selectedStateIndex;

    //==================================================

    // 選択中のステートを解除する
    public void DeleteStateArray()
    {
        // Only the index is reset: m_states stays as is, no exit action runs and the scene is not
        // notified, unlike End.
        m_selectedStateIndex = -1;
    }

    // 選択中のステートを解除する
    public void Clear()
    {
        m_selectedStateIndex = -1;
    }

    // Scene.Start: every goal of the scene starts stopped, until a script starts it
    public void Start()
    {
        m_own = false;
        m_selectedStateIndex = -1;
    }

    // ステート数を返す
    public int GetStateCount()
    {
        return(m_states.Length);
    }

    // 現在のステート名を返す。無い場合は空文字を返す
    public string GetStateName()
    {
        if(m_selectedStateIndex < 0 ||
           m_selectedStateIndex >= GetStateCount())
        {
            return("");
        }
        return(m_states[m_selectedStateIndex].m_name);
    }

    // 指定された名前のステートが何番目にあるか返す（見つからなければ -1）
    public int GetStateIndex(string name)
    {
        for(int i=0; i<m_states.Length; i++)
        {
            // The first match wins, so with duplicate names a later state of the same name is
            // never returned.
            if(G.Compare(m_states[i].m_name, name) == 0)
            {
                return(i);
            }
        }
        return(-1);
    }
    
    // 初期状態にする（state を省略した場合は最初のステートになる）
    public void Initial(string state = "")
    {
        // Initial does not check for a running state, so a second call reselects without running
        // the old state's exit action.
        if(m_own)
        {
            return;
        }

        NotifyStateChanged();

        int index = 0;
        if(state != "")
        {
            // An unknown name returns here with the index unchanged, although the scene was
            // already notified above.
            index = GetStateIndex(state);
            if(index == -1)
            {
                return;
            }
        }

        m_selectedStateIndex = index;

        // 新しいステートでのタイマーをスタートする
        m_states[m_selectedStateIndex].m_onEnter.Run();
    }
    
    // 終了状態にする
    public void End()
    {
        // すでに終了状態 or 初期化されていない 場合はなにもせず処理終了
        if(m_selectedStateIndex == -1 || m_own)
        {
            return;
        }

        m_selectedStateIndex = -1;

        NotifyStateChanged();
    }
    
    // ステートを強制的に変更する
    public void ChangeState(int index)
    {
        // 終了状態 or 初期化されていない or 範囲外 なら変更しない
        if(m_selectedStateIndex == -1 || m_own || 
           index < -1 || index >= GetStateCount())
        {
            return;
        }

        NotifyStateChanged();

        m_own = true;
        m_states[m_selectedStateIndex].m_onExit.Run();
        m_own = false;

        m_selectedStateIndex = index;

        if(m_selectedStateIndex != -1)
        {
            m_states[m_selectedStateIndex].m_onEnter.Run();
        }
    }

    // ステートを次の状態に変更する
    public void NextState()
    {
        // 終了状態 or 初期化されていない or ステート変更中 なら変更しない
        if(m_selectedStateIndex == -1 || m_own)
        {
            return;
        }

        // 今の状態が末尾ならゴールを終了する
        if(m_selectedStateIndex + 1 >= GetStateCount())
        {
            ChangeState(-1);                  
            return;
        }

        ChangeState(m_selectedStateIndex + 1);
    }

    // ステートを前の状態に変更する
    public void PrevState()
    {
        // 終了状態 or 初期化されていない or 先頭 なら変更しない
        if(m_selectedStateIndex <= 0 || m_own)
        {
            return;
        }
        
        ChangeState(m_selectedStateIndex - 1);
    }

    // 現在のシーンにゴールの情報を渡す
    public void NotifyStateChanged()
    {
        Scene scene = G.m_game.GetScene();
        if(scene != null)
        {
            scene.RemoveDelays(this);
        }
    }
}

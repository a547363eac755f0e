public class Script
{
    public Box m_box;

    public Goal m_goal;

    public Instruction[] m_instructions;

    public void Load(Asset asset)
    {
        int paramCount = 0;
        int count = asset.ReadSmallInt();
        m_instructions = new Instruction[count];
        for (int i = 0; i < count; i++)
        {
            m_instructions[i] = new Instruction();
            m_instructions[i].m_script = this;
            m_instructions[i].m_jumpIfTrue = asset.ReadSmallInt();
            m_instructions[i].m_jumpIfFalse = asset.ReadSmallInt();
            m_instructions[i].m_keyword = (Instruction.COMMAND)asset.ReadByte();
            m_instructions[i].m_returnValue = asset.ReadString();
            m_instructions[i].m_commandName = asset.ReadString();
            // m_paramCount stores the argument count read here, and exactly that many strings follow in
            // the asset.
            paramCount = (m_instructions[i].m_paramCount = asset.ReadByte());
            m_instructions[i].m_params = new string[paramCount];
            for (int j = 0; j < paramCount; j++)
            {
                m_instructions[i].m_params[j] = asset.ReadString();
            }
        }
    }
    public int Run()
    {
        int steps = 0;
        int index = 0;
        // The step cap of one million bounds execution, so a script whose jumps form a cycle stops
        // and returns 0 instead of hanging the frame.
        while (index < m_instructions.Length && steps < 1000000)
        {
            steps++;
            Instruction instruction = m_instructions[index];
            switch (instruction.m_keyword)
            {
                // Conditional commands branch on the instruction's own result: true jumps to m_jumpIfTrue,
                // false to m_jumpIfFalse; the NOT variants swap the two targets.
                case Instruction.COMMAND.ELSEIF:
                case Instruction.COMMAND.IF:
                case Instruction.COMMAND.WHILE:
                    if (instruction.Run())
                    {
                        index = instruction.m_jumpIfTrue;
                    }
                    else
                    {
                        index = instruction.m_jumpIfFalse;
                    }
                    break;
                case Instruction.COMMAND.ELSEIFNOT:
                case Instruction.COMMAND.IFNOT:
                case Instruction.COMMAND.WHILENOT:
                    if (instruction.Run())
                    {
                        index = instruction.m_jumpIfFalse;
                    }
                    else
                    {
                        index = instruction.m_jumpIfTrue;
                    }
                    break;
                // ELSE and END never evaluate anything and always jump to m_jumpIfFalse, which must hold a
                // valid index or the loop ends.
                case Instruction.COMMAND.ELSE:
                case Instruction.COMMAND.END:
                    index = instruction.m_jumpIfFalse;
                    break;
                // An empty m_returnValue returns 0 without calling G.ToInt.
                case Instruction.COMMAND.RETURN:
                    if (instruction.m_returnValue == "")
                    {
                        return 0;
                    }
                    return G.ToInt(instruction.m_returnValue);
                case Instruction.COMMAND.GOTO:
                    index = instruction.m_jumpIfTrue;
                    break;
                // Any other command runs for its side effects and falls through to the next
                // instruction.
                default:
                    instruction.Run();
                    index++;
                    break;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns false only when m_box exists, m_initialSuccess is set and HasInitialSuccessChild succeeds.
    /// </summary>
    public bool CanPlayEffects()
    {
        if (m_box == null)
        {
            return true;
        }
        if (!m_box.m_initialSuccess)
        {
            return true;
        }
        if (!m_box.HasInitialSuccessChild())
        {
            return true;
        }
        return false;
    }
}

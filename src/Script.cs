public class Script
{
    public Box _9;

    public Goal _465;

    public Instruction[] _714;

    public void __67(Asset asset)
    {
        int num = 0;
        int num2 = asset.ReadSmallInt();
        _714 = new Instruction[num2];
        for (int i = 0; i < num2; i++)
        {
            _714[i] = new Instruction();
            _714[i]._53 = this;
            _714[i]._715 = asset.ReadSmallInt();
            _714[i]._716 = asset.ReadSmallInt();
            _714[i]._717 = (Instruction.COMMAND)asset.ReadByte();
            _714[i]._718 = asset.ReadString();
            _714[i]._719 = asset.ReadString();
            // _720 stores the argument count read here, and exactly that many strings follow in
            // the asset.
            num = (_714[i]._720 = asset.ReadByte());
            _714[i]._60 = new string[num];
            for (int j = 0; j < num; j++)
            {
                _714[i]._60[j] = asset.ReadString();
            }
        }
    }
    public int __487()
    {
        int num = 0;
        int num2 = 0;
        // The step cap of one million bounds execution, so a script whose jumps form a cycle stops
        // and returns 0 instead of hanging the frame.
        while (num2 < _714.Length && num < 1000000)
        {
            num++;
            Instruction instruction = _714[num2];
            switch (instruction._717)
            {
                // Conditional commands branch on the instruction's own result: true jumps to _715,
                // false to _716; the NOT variants swap the two targets.
                case Instruction.COMMAND.ELSEIF:
                case Instruction.COMMAND.IF:
                case Instruction.COMMAND.WHILE:
                    if (instruction.__487())
                    {
                        num2 = instruction._715;
                    }
                    else
                    {
                        num2 = instruction._716;
                    }
                    break;
                case Instruction.COMMAND.ELSEIFNOT:
                case Instruction.COMMAND.IFNOT:
                case Instruction.COMMAND.WHILENOT:
                    if (instruction.__487())
                    {
                        num2 = instruction._716;
                    }
                    else
                    {
                        num2 = instruction._715;
                    }
                    break;
                // ELSE and END never evaluate anything and always jump to _716, which must hold a
                // valid index or the loop ends.
                case Instruction.COMMAND.ELSE:
                case Instruction.COMMAND.END:
                    num2 = instruction._716;
                    break;
                // An empty _718 returns 0 without calling G.__113.
                case Instruction.COMMAND.RETURN:
                    if (instruction._718 == "")
                    {
                        return 0;
                    }
                    return G.ToInt(instruction._718);
                case Instruction.COMMAND.GOTO:
                    num2 = instruction._715;
                    break;
                // Any other command runs for its side effects and falls through to the next
                // instruction.
                default:
                    instruction.__487();
                    num2++;
                    break;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns false only when _9 exists, m_initialSuccess is set and HasInitialSuccessChild succeeds.
    /// </summary>
    public bool __488()
    {
        if (_9 == null)
        {
            return true;
        }
        if (!_9.m_initialSuccess)
        {
            return true;
        }
        if (!_9.HasInitialSuccessChild())
        {
            return true;
        }
        return false;
    }
}

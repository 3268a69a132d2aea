namespace Telsalia.Interaction
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// args[0] is the command's name and the rest its arguments. Returns null when there are
        /// at least as many arguments as the command names, and joins any extra ones into the last
        /// named argument, so "say hello there" gives {"say", "hello there"} for a command with
        /// one argument. Otherwise returns the usage to send back.
        /// </summary>
        public static string CheckSyntax(XmlCommand command, ref string[] args)
        {
            int named = command.Arguments.Count;
            if (named == 0)
                return null;
            if (args.Length - 1 < named)
                return "expected " + named + " argument" + (named == 1 ? "" : "s") + ": " + args[0].ToLower() + " <" + string.Join("> <", command.Arguments.ToArray()) + ">";
            if (args.Length - 1 > named)
            {
                string[] joined = new string[named + 1];
                System.Array.Copy(args, joined, named);
                joined[named] = string.Join(" ", args, named, args.Length - named);
                args = joined;
            }
            return null;
        }
    }
}

// Stand-in for the PlayHaven SDK's types that the game's PlayHaven delegates name. No call reaches
// their members, so they carry none.
namespace PlayHaven
{
    public class Reward { }
    public class Purchase { }
    public class Error { }
}

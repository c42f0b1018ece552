namespace Login
{
    /// <summary>Signs a user in for the login form; true when the user name and password were accepted.</summary>
    public interface ILoginer
    {
        bool Login(string Username, string Password);
    }
}

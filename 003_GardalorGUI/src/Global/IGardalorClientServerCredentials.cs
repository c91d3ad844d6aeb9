public interface IGardalorClientServerCredentials
{
    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string GetServerUrl();

    string GetAuthenticationToken();

    IGardalorClientServerCredentials Clone();
}

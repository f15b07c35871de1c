namespace Mobile.Helpers
{

    //Interface de implementa o controle de conecxão com a internet
    public interface IPage
    {
        /// <summary>
        /// Set to show whether the page currently has an internet connection.
        /// </summary>
        bool ComInternet { get; set; }
    }
}

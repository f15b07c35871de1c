namespace Atendimento.Model
{
    /// <summary>
    /// Classe de hospital
    /// </summary>
    public class Hospital
    {
        /// <summary>
        /// Nome do hospital
        /// </summary>
        public string Nome { get; set; }
        
        /// <summary>
        /// Endereço do hospital
        /// </summary>
        public string Endereco { get; set; }

        /// <summary>
        /// Latitude do hospital
        /// </summary>
        public double Lat { get; set; }

        /// <summary>
        /// Longitude do hospital
        /// </summary>
        public double Lng { get; set; }

        /// <summary>
        /// URL da imagem do hospital
        /// </summary>
        public string UrlImagem { get; set; }

        /// <summary>
        /// Objeto que indica o marker criado pelo google js
        /// </summary>
        public object Marker { get; set; }

        /// <summary>
        /// Distãncia em KM da origem pedida pelo paciente
        /// </summary>
        public double DistanceFromOrigin { get; set; }
    }
}

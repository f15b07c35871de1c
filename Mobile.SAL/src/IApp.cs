/*
 * Refit interfaces that declare the app's HTTP calls. Refit builds the implementations at run
 * time, and each path is relative to the base address given when a client is built. IApp,
 * IAtendimento, IErro, IInformacao, IPaciente and IUsuario call the app's own /Api backend.
 * IEndereco and IHospital call Google Maps web services, which need the key argument on every
 * call. Each {name} placeholder is filled from the method parameter of the same name and
 * URL-encoded. Every interface asks for a JSON response.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Atendimento.Model;
using Atendimento.Model.Enum;
using Mobile.SAL.GoogleApi;
using Refit;

namespace Mobile.SAL
{
    [Headers("Accept: application/json")]
    public interface IApp
    {
        /// <summary>
        /// The app version goes in the query string, and the backend answers whether this version
        /// must be updated.
        /// </summary>
        [Get("/Api/App/AtualizacaoObrigatoria?versao={versao}")]
        Task<bool> AtualizacaoObrigatoria(string versao);

        /// <summary>
        /// LoginRequest is sent as form fields, not JSON, and the response body comes back as a raw
        /// string.
        /// </summary>
        [Post("/token")]
        Task<string> Autenticar([Body(BodySerializationMethod.UrlEncoded)] LoginRequest request);
    }


    [Headers("Accept: application/json")]
    public interface IAtendimento
    {
        [Get("/Api/Atendimento/GetAtendimento?id={id}")]
        Task<Atendimento.Model.Atendimento> GetAtendimento(int id);

        [Get("/Api/Atendimento/GetIdSSOAtendimento?id={id}")]
        Task<string> GetIdSSOAtendimento(int id);

        /// <summary>
        /// The backend's reply is read as a cancellation status enum value.
        /// </summary>
        [Post("/Api/Atendimento/Cancelar")]
        Task<Atendimento.Model.Enum.Enuns.EnumCancelamentoStatus> Cancelar(Cancelamento cancelamento);

        [Get("/Api/Atendimento/GetAtendimentos?idUsuario={idUsuario}")]
        Task<List<Atendimento.Model.Atendimento>> GetAtendimentos(Guid idUsuario);

        [Get("/Api/Atendimento/GetAtendimentosRecebidos?idUsuario={idUsuario}")]
        Task<List<Atendimento.Model.Atendimento>> GetAtendimentosRecebidos(Guid idUsuario);

        [Get("/Api/Atendimento/LiberaNovoAtendimento?idPaciente={idPaciente}")]
        Task<bool> LiberaNovoAtendimento(Guid idPaciente);

        [Post("/Api/Atendimento/Post")]
        Task<Atendimento.Model.Atendimento> Post(Atendimento.Model.Atendimento atendimento);


        [Get("/Api/Atendimento/GetCidade?uf={uf}&nmCidade={nmCidade}")]
        Task<Cidade> GetCidade(string uf, string nmCidade);

        /// <summary>
        /// The user's own state and city go along with the searched ones.
        /// </summary>
        [Get("/Api/Atendimento/GetCidades?uf={uf}&nmCidade={nmCidade}&ufUsuario={ufUsuario}&nmCidadeUsuario={nmCidadeUsuario}")]
        Task<List<Cidade>> GetCidades(string uf, string nmCidade, string ufUsuario, string nmCidadeUsuario);
    }

    [Headers("Accept: application/json")]
    public interface IEndereco
    {
        /// <summary>
        /// Latitude and longitude are strings joined by a comma in the URL. The caller formats
        /// them, so a number written with a comma decimal separator would produce more than two
        /// comma-separated parts.
        /// </summary>
        [Get("/geocode/json?latlng={lat},{lng}&key={key}")]
        Task<GeocodingGoogleApiRequest> GetEnderecoAtual(string lat, string lng, string key);

        /// <summary>
        /// The search is limited to addresses in Brazil through type=address and
        /// components=country:br.
        /// </summary>
        [Get("/place/autocomplete/json?input={endereco}&type=address&key={key}&components=country:br")]
        Task<AutoCompleteGoogleApiRequest> GetSugestoesEndereco(string endereco, string key);

        /// <summary>
        /// Fetches the full details of one place by its placeid, such as a place chosen from the
        /// autocomplete suggestions.
        /// </summary>
        [Get("/place/details/json?placeid={placeid}&key={key}")]
        Task<PlaceDetailsGoogleApiRequest> GetEndereco(string placeid, string key);

        /// <summary>
        /// A postal code is geocoded by sending it as the free-text address.
        /// </summary>
        [Get("/geocode/json?address={CEP}&key={key}")]
        Task<GeocodingGoogleApiRequest> GetEnderecoCEP(string CEP, string key);
    }

    [Headers("Accept: application/json")]
    public interface IErro
    {
        [Post("/Api/Erro/ErroLog")]
        Task ErroLog(Guid idUsuario, string erro);
    }

    [Headers("Accept: application/json")]
    public interface IHospital
    {
        /// <summary>
        /// Rankby distance returns the nearest places first; GetHospitais then filters them by
        /// name unless asked for all.
        /// </summary>
        [Get("/place/nearbysearch/json?location={lat},{lng}&rankby=distance&type=hospital&keyword=hospitais+proximos&key={key}")]
        Task<HospitalGoogleApiRequest> GetHospitaisProximos(string lat, string lng, string key);

        /// <summary>
        /// The token must come from the next_page_token of an earlier nearby-search response. The
        /// first query's location and filters are not sent again.
        /// </summary>
        [Get("/place/nearbysearch/json?pagetoken={nextPageToken}&key={key}")]
        Task<HospitalGoogleApiRequest> GetHospitaisProximosNextPage(string nextPageToken, string key);
    }

    [Headers("Accept: application/json")]
    public interface IInformacao
    {
        [Get("/Api/Informacao/GetLista")]
        Task<List<Informacao>> GetLista();

        [Get("/Api/Informacao/GetConteudo?id={id}")]
        Task<Informacao> GetConteudo(int id);
    }

    [Headers("Accept: application/json")]
    public interface IPaciente
    {
        [Get("/Api/Paciente/GetPaciente?id={id}")]
        Task<Paciente> GetPaciente(Guid id);

        [Get("/Api/Paciente/GetPacientes?idUsuario={idUsuario}")]
        Task<List<Paciente>> GetPacientes(Guid idUsuario);

        [Get("/Api/Paciente/GetPacientesEndereco?idUsuario={idUsuario}")]
        Task<List<Paciente>> GetPacientesEndereco(Guid idUsuario);

        [Get("/Api/Paciente/GetPacienteReferencia?idPaciente={idPaciente}")]
        Task<string> GetPacienteReferencia(Guid idPaciente);

        [Post("/Api/Paciente/Post")]
        Task<Paciente> Post(Paciente paciente);

        [Post("/Api/Paciente/SalvarFichaMedica")]
        Task<FichaMedica> SalvarFichaMedica(FichaMedica fichaMedica);

        [Get("/Api/Paciente/GetFichaMedica?idPaciente={idPaciente}")]
        Task<FichaMedica> GetFichaMedica(Guid idPaciente);
    }

    [Headers("Accept: application/json")]
    public interface IUsuario
    {
        [Get("/Api/Usuario/GetUsuario?id={id}")]
        Task<Usuario> GetUsuario(Guid id);

        [Put("/Api/Usuario/Put?id={id}")]
        Task Put(Guid id, Usuario usuario);

        /// <summary>
        /// Uses GET even though it reports a change. It returns no value, only success or failure.
        /// </summary>
        [Get("/Api/Usuario/Verificado?id={id}")]
        Task Verificado(Guid id);

        [Post("/Api/Usuario/Post")]
        Task<Usuario> Post(Usuario usuario);

        /// <summary>
        /// Usage logging is sent as a GET with all of its data in the query string.
        /// </summary>
        [Get("/Api/Usuario/LogUtilizacao?idUsuario={idUsuario}&versao={versao}&plataforma={plataforma}")]
        Task LogUtilizacao(Guid idUsuario, string versao, string plataforma);

        [Get("/Api/Usuario/GetUsuarioPorFacebookId?facebookId={facebookId}")]
        Task<Usuario> GetUsuarioPorFacebookId(string facebookId);

        [Get("/Api/Usuario/GetUsuarioPorEmail?email={email}")]
        Task<Usuario> GetUsuarioPorEmail(string email);

        [Get("/Api/Usuario/GetCidades?idEstado={idEstado}")]
        Task<List<Cidade>> GetCidades(int idEstado);

        /// <summary>
        /// The same ContaUsuarioModel is sent to all five account and password calls below. Each
        /// call reads what it needs from it.
        /// </summary>
        [Post("/Api/Usuario/LoginPorEmailSenha")]
        Task<Usuario> LoginPorEmailSenha(Atendimento.Model.Auxiliares.ContaUsuarioModel conta);

        [Post("/Api/Usuario/EnviarEmailRecuperacaoSenha")]
        Task EnviarEmailRecuperacaoSenha(Atendimento.Model.Auxiliares.ContaUsuarioModel conta);

        [Post("/Api/Usuario/ValidarCodigoAlteracaoSenha")]
        Task<bool> ValidarCodigoAlteracaoSenha(Atendimento.Model.Auxiliares.ContaUsuarioModel conta);

        [Post("/Api/Usuario/AlterarSenha")]
        Task<bool> AlterarSenha(Atendimento.Model.Auxiliares.ContaUsuarioModel conta);
        
        /// <summary>
        /// Changes the password using a code, unlike AlterarSenha.
        /// </summary>
        [Post("/Api/Usuario/AlterarSenhaCodigo")]
        Task<bool> AlterarSenhaCodigo(Atendimento.Model.Auxiliares.ContaUsuarioModel conta);
    }
}

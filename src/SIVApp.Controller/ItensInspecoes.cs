/*
 * Normalizes an inspection row from either of two sources into one read-only shape, so callers can
 * list them together. Each constructor copies the fields its source has and sets Sistema to
 * "SIVWIN" or "SIVPP" to tag the origin. The rest keep their defaults: IdGuid stays Guid.Empty for
 * the first source and IdInt stays 0 for the second. The properties only have getters, so values
 * can't be changed through them after construction.
 */
using System;
using Otimiza.Windows;
using SIV.Library.Inspecoes;
using SIVPP.Library.Inspecoes;

namespace SIVApp.Controller
{
    /// <summary>
    /// Classe com as informações de computação de Itens da Inspeção
    /// </summary>
    [Serializable]
    public class ItensInspecoes
    {
        #region Campos privados
        /// <summary>
        /// Guid.Empty here marks an item built from the source keyed by an integer id.
        /// </summary>
        private Guid _idGuid = Guid.Empty;
        private int _idInt;
        private int _servicoNumero;
        private string _descricaoServicoPlacaVeiculo = string.Empty;
        public DateTime _aberturaDataHora = DateTime.MinValue;
        private string _sistema = string.Empty;
        private string _placaChassiEquipamento = string.Empty;
        private string _tipoServico = string.Empty;
        #endregion
        #region Propriedades

        public Guid IdGuid
        {
            get { return _idGuid; }
        }
        /// <summary>
        /// Campo Id
        /// </summary>
        public int IdInt
        {
            get { return _idInt; }
        }

        /// <summary>
        /// Campo ServicoNumero
        /// </summary>
        public int ServicoNumero
        {
            get { return _servicoNumero; }
        }

        /// <summary>
        /// Campo DescricaoServicoPlacaVeiculo
        /// </summary>
        public string DescricaoServicoPlacaVeiculo
        {
            get { return _descricaoServicoPlacaVeiculo; }
        }

        /// <summary>
        /// Campo AberturaDataHora
        /// </summary>
        public DateTime AberturaDataHora
        {
            get { return _aberturaDataHora; }
        }

        /// <summary>
        /// Campo Sistema
        /// </summary>
        public string Sistema
        {
            get { return _sistema; }
        }      

        public string PlacaChassiEquipamento
        {
            get { return _placaChassiEquipamento; }
        }

        public string TipoServico
        {
            get { return _tipoServico; }
        }
        #endregion
        #region Métodos

        /// <summary>
        /// Uses the service number rather than IdInt or IdGuid as the identifying value, since both
        /// constructors fill it.
        /// </summary>
        protected object GetIdValue()
        {
            return _servicoNumero;
        }
        #endregion
        #region Construtores
        public ItensInspecoes(InspecaoViewChildInfo item)
        {
            _idInt = item.Id;
            _servicoNumero = item.ServicoNumero;
            _descricaoServicoPlacaVeiculo = item.DescricaoServicoPlacaVeiculo;
            _aberturaDataHora = item.AberturaDataHora;
            _sistema = "SIVWIN";
            _placaChassiEquipamento = item.Placa; //Não tem no SIVWIN, mas existe no Historico.Inspecao             
            // Rows with TipoServico "SR" take their type name from TipoCsvNomeSerpro, and every
            // other code uses TipoCsvNome.
            if (item.TipoServico == "SR") //Serpro
                _tipoServico = item.TipoCsvNomeSerpro;
            else
                _tipoServico = item.TipoCsvNome;
        }
        public ItensInspecoes(InspecoesUltimasListInfo item)
        {
            _idGuid = item.Id;
            _servicoNumero = item.NumeroSequencialOs;            
            _aberturaDataHora = item.AberturaDataHora;
            _sistema = "SIVPP";            
            _placaChassiEquipamento = item.Placa;
            // The identifier falls back in order from Placa to Chassi to NumeroEquipamento. With
            // an empty Placa and a Chassi of "C9", "C9" is kept. If all three are empty,
            // NumeroEquipamento's value remains.
            if (String.IsNullOrEmpty(_placaChassiEquipamento))
                _placaChassiEquipamento = item.Chassi;
            if (String.IsNullOrEmpty(_placaChassiEquipamento))
                _placaChassiEquipamento = item.NumeroEquipamento;

            // This source has no ready description, so one is built here. For NumeroSequencialOs
            // 15 and identifier "C9" it gives "15 - C9 - " followed by the service type text.
            _descricaoServicoPlacaVeiculo = String.Format("{0} - {1} - {2}", item.NumeroSequencialOs, _placaChassiEquipamento, item.TipoServico);
            _tipoServico = item.TipoServico.ToString(); //Veiculos, Equipamento, Maquina. 
        }


        #endregion
    }
}

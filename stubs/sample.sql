-- Sample data for the main database: one company with SIVWIN and SIVPP inspections. Folders are
-- relative to the directory the program runs in: fotos/sivwin, fotos/sivpp and servicos (the services).
INSERT INTO VersaoBanco VALUES ('SivWin', '5.2.0'), ('SivPP', '3.1.0'), ('Financeiro', '2.0.0');
INSERT INTO UnidadeOrganizacional VALUES ('11111111-0000-0000-0000-000000000001', '12345678000190', 'Inspeções Exemplo Ltda', 'Exemplo',
    'exemplo', 'senha', 1);
INSERT INTO Autenticacao VALUES ('11111111-0000-0000-0000-000000000001', 'exemplo.ws', 'senha.ws');
INSERT INTO AcessoLinkServico VALUES ('aaaaaaaa-0000-0000-0000-000000000001', 'Siv_PP_WS', 'servicos'),
    ('aaaaaaaa-0000-0000-0000-000000000001', 'SIVPP', 'servicos'), ('aaaaaaaa-0000-0000-0000-000000000001', 'SIVPPConsultarInspecao', 'servicos');

INSERT INTO ParametrosOperacionais VALUES ('11111111-0000-0000-0000-000000000001', 'fotos/sivwin');
INSERT INTO Inspecao VALUES
    (1, 123, '000123 - ABC1234 - Inspeção veicular', '2026-12-01 09:00:00', 'ABC1234', 'NR', 'Inspeção veicular', 'Serpro veicular', '0', 0),
    (2, 124, '000124 - ABC1234 - Serpro', '2026-12-03 10:00:00', 'ABC1234', 'SR', 'Inspeção veicular', 'Serpro veicular', '0', 5),
    (3, 125, '000125 - ABC1234 - Laudo', '2026-12-04 10:00:00', 'ABC1234', 'LR', 'Laudo', 'Laudo', '0', 0),
    (4, 126, '000126 - DEF5678 - Inspeção veicular', '2026-12-05 10:00:00', 'DEF5678', 'NR', 'Inspeção veicular', 'Serpro veicular', '0', 0),
    (5, 127, '000127 - DEF5678 - Encerrada', '2026-12-06 10:00:00', 'DEF5678', 'NR', 'Inspeção veicular', 'Serpro veicular', '1', 0);
INSERT INTO Servico VALUES (123, 'Auditiva', 'PRJ-01');
INSERT INTO TabelaFotosTipos VALUES (1, 'Frente', 'A'), (2, 'Painel', 'A'), (3, 'Rampa', 'F'), (19, 'Outros', 'A');
INSERT INTO ProjetoImagem VALUES (1, 'PRJ-01', 'Lateral', 1), (2, 'PRJ-01', 'Desenho', 0), (3, 'PRJ-02', 'Traseira', 1);

INSERT INTO SIVPP_OrdemServico VALUES ('22222222-0000-0000-0000-000000000001', 5001, '11111111-0000-0000-0000-000000000001', 0);
INSERT INTO SIVPP_Servicos VALUES ('33333333-0000-0000-0000-000000000001', 'CIPP');
INSERT INTO SIVPP_Inspecoes VALUES ('44444444-0000-0000-0000-000000000001', '22222222-0000-0000-0000-000000000001',
    '33333333-0000-0000-0000-000000000001', '2026-12-02 11:00:00', 'ABC1234', '9BWZZZ377VT004251', NULL, 'Veiculos', 0, '778899', '5');
INSERT INTO SIVPP_Equipamento VALUES ('22222222-0000-0000-0000-000000000001', 2);
INSERT INTO SIVPP_FotosLocalizacoes VALUES ('FRE', 'Frente', 0), ('TAN', 'Tanque', 1), ('PLA', 'Placa', 0), ('DLV', 'Dianteira lateral', 0),
    ('TLV', 'Traseira lateral', 0);
INSERT INTO SIVPP_ServicosLocalizacoes VALUES ('33333333-0000-0000-0000-000000000001', 1, 'FRE'), ('33333333-0000-0000-0000-000000000001', 1, 'TAN'),
    ('33333333-0000-0000-0000-000000000001', 2, 'PLA');
INSERT INTO SIVPP_ParametrosFotos VALUES ('55555555-0000-0000-0000-000000000001', '11111111-0000-0000-0000-000000000001', 'fotos/sivpp', 1);
INSERT INTO SIVPP_Parametros VALUES ('11111111-0000-0000-0000-000000000001', 'aaaaaaaa-0000-0000-0000-000000000001');

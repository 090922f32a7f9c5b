-- Schema of BTWaangifte.mdb: sqlite3 BTWaangifte.mdb < BTWaangifte.sql
CREATE TABLE Aangever (
    AangeverID INTEGER PRIMARY KEY,
    BTWnr_aangever TEXT, Naam TEXT, Adres TEXT, Postnr TEXT, Gemeente TEXT, eMail TEXT, Telefoonnr TEXT,
    LaatsteAangifteBestand TEXT
);
CREATE TABLE BTWaangifte (
    BTWaangifteID INTEGER PRIMARY KEY,
    AangeverID INTEGER REFERENCES Aangever (AangeverID),
    GebruikersID INTEGER,
    BTWnr TEXT, Naam TEXT, Adres TEXT, Postnr TEXT, Gemeente TEXT, eMail TEXT, Telefoonnr TEXT,
    ReferentieOntvangstbewijs TEXT, Kwartaal INTEGER, Maand INTEGER, Jaar INTEGER,
    D0 REAL, D1 REAL, D2 REAL, D3 REAL, D44 REAL, D45 REAL, D46 REAL, D47 REAL, D48 REAL, D49 REAL,
    D54 REAL, D55 REAL, D56 REAL, D57 REAL, D59 REAL, D61 REAL, D62 REAL, D63 REAL, D64 REAL,
    D71 REAL, D72 REAL, D81 REAL, D82 REAL, D83 REAL, D84 REAL, D85 REAL, D86 REAL, D87 REAL, D88 REAL,
    D91 REAL,
    ClientListingNihil INTEGER, Terugbetaling INTEGER, Betaalformulieren INTEGER,
    Comment TEXT,
    Verwerkt INTEGER NOT NULL DEFAULT 0
);

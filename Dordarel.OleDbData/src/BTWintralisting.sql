-- Schema of BTWintralisting.mdb: sqlite3 BTWintralisting.mdb < BTWintralisting.sql
CREATE TABLE Aangever (
    AangeverID INTEGER PRIMARY KEY,
    BTWnr_aangever TEXT, Naam TEXT, Adres TEXT, Postnr TEXT, Gemeente TEXT, eMail TEXT, Telefoonnr TEXT,
    LaatsteAangifteBestand TEXT
);
CREATE TABLE BTWintralisting (
    BTWintralistingID INTEGER PRIMARY KEY,
    AangeverID INTEGER REFERENCES Aangever (AangeverID),
    GebruikersID INTEGER,
    BTWnr TEXT, Naam TEXT, Adres TEXT, Postnr TEXT, Gemeente TEXT, eMail TEXT, Telefoonnr TEXT,
    ReferentieOntvangstbewijs TEXT, Kwartaal INTEGER, Maand INTEGER, Jaar INTEGER,
    Comment TEXT,
    Verwerkt INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE BTWintralistingDetail (
    BTWintralistingDetailID INTEGER PRIMARY KEY,
    BTWintralistingID INTEGER REFERENCES BTWintralisting (BTWintralistingID),
    BTWnr TEXT, Omzet REAL, Code TEXT
);

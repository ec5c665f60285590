CREATE TABLE classes (
    primekey INTEGER PRIMARY KEY,
    classnum int NOT NULL,
    test nvarchar(100),
    rv int NOT NULL,
    date datetime NOT NULL
);
